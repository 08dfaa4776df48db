/*
 * Transit pass confirmation reply whose keys are bound through Newtonsoft.Json attributes.
 * System.Text.Json ignores those attributes, but each key here equals its property name anyway.
 */
using Newtonsoft.Json;

namespace evvaFen.Model.Model
{
    public class ConfirmTransitPassResponseModel
    {
        [JsonProperty("Status")]
        public int Status { get; set; }

        [JsonProperty("Data")]
        public TransitPassData? Data { get; set; }

        [JsonProperty("MessageDiscription")]
        public string? MessageDiscription { get; set; }
    }

    public class TransitPassData
    {
        [JsonProperty("TransitPassNumber")]
        public string? TransitPassNumber { get; set; }
    }
}
