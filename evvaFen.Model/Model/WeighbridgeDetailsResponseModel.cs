/*
 * Plain data classes carry vehicle-validation results, vehicle-tracking geozone checks and
 * weighbridge settings, and hold no logic. Two JSON libraries are imported because the classes map
 * their wire names with different attributes. The validation response uses Newtonsoft's
 * JsonProperty and the tracking response uses System.Text.Json's JsonPropertyName. Each library
 * honors only its own attribute.
 */
using System.Text.Json.Serialization;
using Newtonsoft.Json;

namespace evvaFen.Model.Model
{
    public class VehicleValidationResponseModel
    {
        /// <summary>
        /// Newtonsoft maps these snake_case keys. System.Text.Json ignores these attributes and
        /// would expect the C# names instead.
        /// </summary>
        [JsonProperty("vehicle_registration_number")]
        public string VehicleRegistrationNumber { get; set; } = string.Empty;

        [JsonProperty("validation_status")]
        public string ValidationStatus { get; set; } = string.Empty;

        [JsonProperty("vehicle_source")]
        public string VehicleSource { get; set; } = string.Empty;

        /// <summary>
        /// Starts as "N", so a response without this key reads as that value rather than empty. It
        /// is a string flag, not a bool.
        /// </summary>
        [JsonProperty("is_dmg_approved")]
        public string IsDmgApproved { get; set; } = "N";

        [JsonProperty("remarks")]
        public string Remarks { get; set; } = string.Empty;

        [JsonProperty("response_timestamp")]
        public string ResponseTimestamp { get; set; } = string.Empty;

        /// <summary>
        /// From here on the fields are nullable and stay null when the key is missing. The string
        /// fields above default to empty instead.
        /// </summary>
        [JsonProperty("owner_name")]
        public string? OwnerName { get; set; }

        [JsonProperty("father_name")]
        public string? FatherName { get; set; }

        [JsonProperty("vehicle_class")]
        public string? VehicleClass { get; set; }

        [JsonProperty("body_type")]
        public string? BodyType { get; set; }

        [JsonProperty("maker_name")]
        public string? MakerName { get; set; }

        [JsonProperty("maker_model")]
        public string? MakerModel { get; set; }

        [JsonProperty("engine_number")]
        public string? EngineNumber { get; set; }

        [JsonProperty("chassis_number")]
        public string? ChassisNumber { get; set; }

        /// <summary>
        /// Weights and capacity are nullable ints, so a missing key stays null instead of becoming
        /// 0.
        /// </summary>
        [JsonProperty("unladen_weight_kg")]
        public int? UnladenWeightKg { get; set; }

        [JsonProperty("laden_weight_kg")]
        public int? LadenWeightKg { get; set; }

        [JsonProperty("cubic_capacity")]
        public int? CubicCapacity { get; set; }

        [JsonProperty("rc_registered_at")]
        public string? RcRegisteredAt { get; set; }

        [JsonProperty("rc_status")]
        public string? RcStatus { get; set; }

        [JsonProperty("rc_status_as_on")]
        public string? RcStatusAsOn { get; set; }

        [JsonProperty("error_code")]
        public string? ErrorCode { get; set; }

        [JsonProperty("error_message")]
        public string? ErrorMessage { get; set; }

        /// <summary>
        /// Has no mapping attribute, so a serializer reads or writes it under its own C# name.
        /// </summary>
        public string JsonString { get; set; } = string.Empty;
    }

    public class VehicleValidationModel
    {
        public string? VehicleNo { get; set; }

        public string? RFID { get; set; }

        public string? Status { get; set; }

        public string? RFIDData { get; set; }

        public string? Messages { get; set; }

    }

    public class VtsResponseModel
    {
        /// <summary>
        /// Only System.Text.Json applies this name. A missing key leaves the bool false, which is
        /// the same as an explicit false.
        /// </summary>
        [JsonPropertyName("within_geozone")]
        public bool WithInGeoZone { get; set; }

        [JsonPropertyName("vehicle_no")]
        public string VehicleNo { get; set; } = string.Empty;

        public string JsonString { get; set; } = string.Empty;
    }

    public class WeighbridgeDetailsModel
    {
        /// <summary>
        /// Every member here is nullable and starts as null until it is assigned.
        /// </summary>
        public string? UserId { get; set; }
        public string? AccessCode { get; set; }
        public string? WBId { get; set; }
        public string? MachineId { get; set; }
    }

    public class WeighbridgeDetails
    {
        /// <summary>
        /// Id and TripType start at 0 and the strings start empty, so none of them is ever null
        /// unless set so.
        /// </summary>
        public int Id { get; set; }

        public string WeighbridgeNo { get; set; } = string.Empty;
        public string SSOId { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        public string EncKey { get; set; } = string.Empty;

        public string ProviderId { get; set; } = string.Empty;
        public int TripType { get; set; }
        public string Latitude { get; set; } = string.Empty;

        public string Longitude { get; set; } = string.Empty;
        public string MachineId { get; set; } = string.Empty;
        public string SourceId { get; set; } = string.Empty;
    }
}
