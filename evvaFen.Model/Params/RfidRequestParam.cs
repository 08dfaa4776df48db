/*
 * RFID request whose camelCase properties are pinned to identical JSON keys by attributes, so a
 * PascalCase naming policy cannot rename them; all the strings start as null.
 */
using System.Text.Json.Serialization;

namespace evvaFen.Model.Params
{
    public class RfidRequestParam
    {
        [JsonPropertyName("vehicleNo")]
        public string vehicleNo { get; set; }
        [JsonPropertyName("rfidNumber")]
        public string rfidNumber { get; set; }
        [JsonPropertyName("wbCode")]
        public string wbCode { get; set; }
        [JsonPropertyName("systemIp")]
        public string systemIp { get; set; }
        [JsonPropertyName("ssoCode")]
        public string ssoCode { get; set; }
    }
}
