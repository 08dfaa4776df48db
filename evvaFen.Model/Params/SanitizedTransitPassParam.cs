/*
 * Transit pass request whose lower-camel properties are pinned to the same JSON keys as
 * eTransitPassParam, minus rfid and weighbridgeno. When nulls are written, a serialized instance
 * therefore carries 27 keys instead of 29.
 */
using System.Text.Json.Serialization;

namespace evvaFen.Model.Params
{
    public class SanitizedTransitPassParam
    {
        /// <summary>
        /// The attributes repeat the property names here, but they still pin the keys if a naming
        /// policy is set.
        /// </summary>
        [JsonPropertyName("ssoId")]
        public string? ssoId { get; set; }

        [JsonPropertyName("password")]
        public string? password { get; set; }

        [JsonPropertyName("dealerEnrolId")]
        public string? dealerEnrolId { get; set; }

        [JsonPropertyName("stockLocId")]
        public string? stockLocId { get; set; }

        [JsonPropertyName("mineralId")]
        public string? mineralId { get; set; }

        [JsonPropertyName("grossWeight")]
        public string? grossWeight { get; set; }

        [JsonPropertyName("consigneeId")]
        public string? consigneeId { get; set; }

        [JsonPropertyName("consigneeName")]
        public string? consigneeName { get; set; }

        [JsonPropertyName("consigneeAddress")]
        public string? consigneeAddress { get; set; }

        [JsonPropertyName("consigneeDistance")]
        public string? consigneeDistance { get; set; }

        /// <summary>
        /// consigneegstNo and vehicleMaxCapicity are bound exactly as spelled in their attributes.
        /// </summary>
        [JsonPropertyName("consigneegstNo")]
        public string? consigneeGstNo { get; set; }

        [JsonPropertyName("approxDistance")]
        public string? approxDistance { get; set; }

        [JsonPropertyName("approxTime")]
        public string? approxTime { get; set; }

        [JsonPropertyName("vehicleId")]
        public string? vehicleId { get; set; }

        [JsonPropertyName("vehicleRegNo")]
        public string? vehicleRegNo { get; set; }

        [JsonPropertyName("tareWeight")]
        public string? tareWeight { get; set; }

        [JsonPropertyName("vehicleTypeId")]
        public string? vehicleTypeId { get; set; }

        [JsonPropertyName("vehicleMaxCapicity")]
        public string? vehicleMaxCapicity { get; set; }

        [JsonPropertyName("driverName")]
        public string? driverName { get; set; }

        /// <summary>
        /// Because this is a long, it is written as a bare JSON number and reads 0 when the key is
        /// absent. Under default options, a quoted number in the input fails to bind.
        /// </summary>
        [JsonPropertyName("driverMobileNo")]
        public long driverMobileNo { get; set; }

        [JsonPropertyName("mineralUsedFor")]
        public string? mineralUsedFor { get; set; }

        /// <summary>
        /// frontImage and rearImage are plain strings, so any image must already be encoded as text
        /// before it is assigned.
        /// </summary>
        [JsonPropertyName("frontImage")]
        public string? frontImage { get; set; }

        [JsonPropertyName("rearImage")]
        public string? rearImage { get; set; }

        [JsonPropertyName("usedInNH")]
        public string? usedInNH { get; set; }

        [JsonPropertyName("additionalComment")]
        public string? additionalComment { get; set; }

        [JsonPropertyName("consigneeAddressId")]
        public string? consigneeAddressId { get; set; }

        [JsonPropertyName("mineralFormationId")]
        public string? mineralFormationId { get; set; }
    }
}
