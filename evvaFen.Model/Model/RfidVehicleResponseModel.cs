/*
 * System.Text.Json shape of an RFID vehicle reply; the attributes fix each key regardless of any
 * naming policy. JsonString has no attribute, and every string starts as null.
 */
using System.Text.Json.Serialization;

namespace evvaFen.Model.Model
{
    public class RfidVehicleResponseModel
    {
        [JsonPropertyName("statusCode")]
        public int statusCode { get; set; }

        [JsonPropertyName("status")]
        public string status { get; set; }

        [JsonPropertyName("vehicleNo")]
        public string vehicleNo { get; set; }

        [JsonPropertyName("count")]
        public int count { get; set; }

        [JsonPropertyName("message")]
        public string message { get; set; }
        public string JsonString { get; set; }
    }
}
