using System.Text.Json.Serialization;

namespace evvaFen.Model.Model
{
    /// <summary>
    /// VTS answer to a location check; like VtsResponseModel, its snake_case names apply under
    /// System.Text.Json.
    /// </summary>
    public class VehicleLocationValidationResponseModel
    {
        [JsonPropertyName("within_area")]
        public bool WithInArea { get; set; }

        [JsonPropertyName("vehicle_no")]
        public string VehicleNo { get; set; } = string.Empty;

        public string JsonString { get; set; } = string.Empty;
    }
}
