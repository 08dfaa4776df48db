/*
 * Calls external vehicle-registration services over HTTP and turns their replies into model
 * objects. The constructor reads the registration lookup URL, the client id and a starting API key
 * from configuration. The two CSM methods instead take the base URL and API key from the
 * activation model they are given, and store them in the _csmUrl and _csmApiKey fields before each
 * call, so those fields hold whatever the latest call set. Every method builds its own HttpClient,
 * posts a JSON body, and rethrows any failure as an InvalidOperationException whose message starts
 * with a prefix naming the source. Registration details come back as XML; validation and RFID
 * results come back as JSON.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net.Http;
using evvaFen.Model.Model;
using System.Xml;
using System.Xml.Serialization;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using Microsoft.Extensions.Configuration;
using evvaFen.Model.Params;

namespace ExternalApiService.VahaanService
{
    public class VahaanService : IVahaanService
    {
        private readonly string _vahaanUrl;
        private readonly string _clientId;
        /// <summary>
        /// Starts from the EldaRiaVahan:Apikey setting but is overwritten by each CSM call from the
        /// activation model, so the configured value is replaced as soon as either CSM method runs.
        /// </summary>
        private string _csmApiKey;
        private string _csmUrl;
        public readonly IConfiguration _configuration;

        public VahaanService(IConfiguration configuration)
        {

            _configuration = configuration;
            // Missing configuration keys become empty strings rather than null.
            _vahaanUrl = configuration["VahaanURL"] ?? "";
            _clientId = configuration["VahaanClientId"] ?? "";
            _csmApiKey = _configuration["EldaRiaVahan:Apikey"] ?? "";
        }

        /// <summary>
        /// The HTTP status is not checked. An empty body returns null, and any other body,
        /// including an error page, goes to the XML deserializer, where a parse failure ends up
        /// wrapped by the catch below.
        /// </summary>
        public async Task<VahaanVehicleDetailsModel> GetVehicleDetailsAsync(string regNo)
        {
            try
            {
                // The JSON body carries the registration number together with the configured
                // client id.
                var requestBody = new VahaanReqParam
                {
                    RegNo = regNo,
                    clientId = _clientId
                };

                string bearerToken = "bearertocke";
                using (HttpClient client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", bearerToken);

                    var jsonContent = new StringContent(JsonConvert.SerializeObject(requestBody), System.Text.Encoding.UTF8, "application/json");

                    HttpResponseMessage response = await client.PostAsync(_vahaanUrl, jsonContent);
                    string xmlResponse = await response.Content.ReadAsStringAsync();

                    if (string.IsNullOrEmpty(xmlResponse))
                    {
                        return null;
                    }

                    XmlSerializer serializer = new XmlSerializer(typeof(VahaanVehicleDetailsModel));
                    using (StringReader reader = new StringReader(xmlResponse))
                    using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                    {
                        return (VahaanVehicleDetailsModel)serializer.Deserialize(xmlReader);
                    }
                }
            }
            catch (Exception ex)
            {
                // The original exception is kept as the inner exception; only the message gains
                // the "From Vahan_" prefix.
                throw new InvalidOperationException("From Vahan_" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns true only for a 2xx reply whose RcStatus equals "ACTIVE" ignoring case. For
        /// example, RcStatus "active" gives true, while "SUSPENDED", an empty status or a null
        /// parsed object give false.
        /// </summary>
        public async Task<bool> ValidateVehicleVahanAsync(string vehicleNo, ExternalUrlActivationModel urlActivationModel)
        {
            _csmUrl = urlActivationModel?.BaseUrl ?? "";
            _csmApiKey = urlActivationModel?.ApiKey ?? "";

            var api_url = "csm/vehicle/validate";
            // Base and path are joined with a slash and no trimming, so base "abc" gives
            // "abc/csm/vehicle/validate", while a base ending in '/' produces a double slash.
            string url = _csmUrl + "/" + api_url;
            var requestObject = new VahanValidReqParam { vehicle_registration_number = vehicleNo };



            try
            {
                using (HttpClient client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Clear();

                    // Add API key in custom header
                    client.DefaultRequestHeaders.Add("x-api-key", _csmApiKey);

                    // Accept JSON as response
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    var content = new StringContent(JsonConvert.SerializeObject(requestObject), System.Text.Encoding.UTF8, "application/json");

                    HttpResponseMessage response = await client.PostAsync(url, content);

                    // A non-success status returns false without reading the body, so the caller
                    // sees the same result as for an inactive vehicle.
                    if (!response.IsSuccessStatusCode)
                    {
                        return false;
                    }

                    var responseString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                    var responseObject = JsonConvert.DeserializeObject<VehicleValidationResponseModel>(responseString);

                    // ✅ Check result
                    if (responseObject != null && !string.IsNullOrEmpty(responseObject.RcStatus) && responseObject.RcStatus.Equals("ACTIVE", StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("From CSM Vahan_" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Posts the RFID request as JSON without checking the HTTP status. An empty body returns
        /// null; otherwise the parsed object also gets the raw reply text in JsonString, so callers
        /// can keep the unparsed response.
        /// </summary>
        public async Task<RfidVehicleResponseModel> GetVehicleByRfidAsync(RfidRequestParam rfidRequest, ExternalUrlActivationModel urlActivationModel)
        {
            try
            {
                _csmUrl = urlActivationModel?.BaseUrl ?? "";
                _csmApiKey = urlActivationModel?.ApiKey ?? "";

                var api_url = "saveVehicleAndRfidDetails";
                var url = _csmUrl + "/" + api_url;

                var jsonContent = JsonConvert.SerializeObject(rfidRequest);

                using (HttpClient client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Clear();

                    // Add API key in custom header
                    client.DefaultRequestHeaders.Add("x-api-key", _csmApiKey);

                    var content = new StringContent(jsonContent, System.Text.Encoding.UTF8, "application/json");

                    HttpResponseMessage response = await client.PostAsync(url, content);
                    string jsonResponse = await response.Content.ReadAsStringAsync();

                    if (string.IsNullOrEmpty(jsonResponse))
                    {
                        return null;
                    }

                    var responseObject = JsonConvert.DeserializeObject<RfidVehicleResponseModel>(jsonResponse);

                    if (responseObject!=null)
                    {
                        responseObject.JsonString = jsonResponse ?? "";
                    }

                    return responseObject;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from URL setup inside the try are wrapped here too, with the "From
                // SaveVehicleAndRfidDetails_" prefix.
                throw new InvalidOperationException("From SaveVehicleAndRfidDetails_" + ex.Message, ex);
            }
        }
    }
}
