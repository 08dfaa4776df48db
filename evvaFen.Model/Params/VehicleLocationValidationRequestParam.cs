/*
 * Location check request sent with the snake_case keys vehicle_no, area_type and area_id through
 * System.Text.Json attributes; each value starts empty.
 */
using System.Text.Json.Serialization;

namespace evvaFen.Model.Params 
{
    public class VehicleLocationValidationRequestParam
    {

        [JsonPropertyName("vehicle_no")]
        public string VehicleNo { get; set; } = string.Empty;
        
        [JsonPropertyName("area_type")]
        public string AreaType { get; set; } = string.Empty;

        [JsonPropertyName("area_id")]
        public string AreaId { get; set; } = string.Empty;
    }
}
