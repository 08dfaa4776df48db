/*
 * The Newtonsoft attribute repeats the property name, so either serializer emits the key
 * vehicle_registration_number.
 */
using Newtonsoft.Json;

namespace evvaFen.Model.Params
{
    public class VahanValidReqParam
    {

        [JsonProperty("vehicle_registration_number")]
        public string vehicle_registration_number { get; set; } = string.Empty;
    }
}
