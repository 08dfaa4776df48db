/*
 * Transit pass request for System.Text.Json. JsonPropertyName pairs the PascalCase properties with
 * fixed camelCase keys and takes precedence over any naming policy. Every field is a nullable
 * string except DriverMobileNo, which is a long.
 */
using System.Text.Json.Serialization;

namespace evvaFen.Model.Params
{
    public class eTransitPassParam
    {
        /// <summary>
        /// Deserialization matches these names case-sensitively by default, so an incoming SsoId
        /// key would not fill this property unless case-insensitive matching is enabled.
        /// </summary>
        [JsonPropertyName("ssoId")]
        public string? SsoId { get; set; }

        [JsonPropertyName("password")]
        public string? Password { get; set; }

        [JsonPropertyName("dealerEnrolId")]
        public string? DealerEnrolId { get; set; }

        [JsonPropertyName("stockLocId")]
        public string? StockLocId { get; set; }

        [JsonPropertyName("mineralId")]
        public string? MineralId { get; set; }

        [JsonPropertyName("grossWeight")]
        public string? GrossWeight { get; set; }

        [JsonPropertyName("consigneeId")]
        public string? ConsigneeId { get; set; }

        [JsonPropertyName("consigneeName")]
        public string? ConsigneeName { get; set; }

        [JsonPropertyName("consigneeAddress")]
        public string? ConsigneeAddress { get; set; }

        [JsonPropertyName("consigneeDistance")]
        public string? ConsigneeDistance { get; set; }

        /// <summary>
        /// Keys such as consigneegstNo, vehicleMaxCapicity and weighbridgeno are bound exactly as
        /// spelled in their attributes, so altering the spelling changes the wire name.
        /// </summary>
        [JsonPropertyName("consigneegstNo")]
        public string? ConsigneeGstNo { get; set; }

        [JsonPropertyName("approxDistance")]
        public string? ApproxDistance { get; set; }

        [JsonPropertyName("approxTime")]
        public string? ApproxTime { get; set; }

        [JsonPropertyName("vehicleId")]
        public string? VehicleId { get; set; }

        [JsonPropertyName("vehicleRegNo")]
        public string? VehicleRegNo { get; set; }

        [JsonPropertyName("tareWeight")]
        public string? TareWeight { get; set; }

        [JsonPropertyName("vehicleTypeId")]
        public string? VehicleTypeId { get; set; }

        [JsonPropertyName("vehicleMaxCapicity")]
        public string? VehicleMaxCapicity { get; set; }

        [JsonPropertyName("driverName")]
        public string? DriverName { get; set; }

        /// <summary>
        /// As a long, this value is written as a bare JSON number with no quotes. Under default
        /// options, a quoted value in the input fails to bind, and an absent key leaves it at 0.
        /// </summary>
        [JsonPropertyName("driverMobileNo")]
        public long DriverMobileNo { get; set; }

        [JsonPropertyName("mineralUsedFor")]
        public string? MineralUsedFor { get; set; }

        [JsonPropertyName("frontImage")]
        public string? FrontImage { get; set; }

        [JsonPropertyName("rearImage")]
        public string? RearImage { get; set; }

        [JsonPropertyName("usedInNH")]
        public string? UsedInNH { get; set; }

        [JsonPropertyName("additionalComment")]
        public string? AdditionalComment { get; set; }

        [JsonPropertyName("consigneeAddressId")]
        public string? ConsigneeAddressId { get; set; }

        [JsonPropertyName("mineralFormationId")]
        public string? MineralFormationId { get; set; }

        /// <summary>
        /// Rfid and weighbridgeno are the two keys this type carries beyond
        /// SanitizedTransitPassParam.
        /// </summary>
        [JsonPropertyName("rfid")]
        public string? Rfid { get; set; }

        [JsonPropertyName("weighbridgeno")]
        public string? WeighBridgeNo { get; set; }
    }
}
