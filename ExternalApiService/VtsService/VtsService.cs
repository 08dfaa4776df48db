/*
 * Calls a vehicle-tracking service to check a vehicle against a weighbridge and against an area,
 * and returns the parsed JSON reply with its raw text attached. Both methods take the base URL and
 * API key from the activation model, store them in instance fields, and send the key in an API-key
 * header on a fresh HttpClient; the constructor ignores configuration. The weighbridge check uses
 * GET with query parameters and throws on a non-success status. Location validation POSTs a JSON
 * body and does not look at the status. Failures from either method are rethrown as
 * InvalidOperationException prefixed "From VTS_".
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using evvaFen.Model.Model;
using evvaFen.Model.Params;
using Microsoft.Extensions.Configuration;

namespace ExternalApiService.VtsService
{
    public class VtsService:IVtsService
    {
        private string _vtsUrl;
        private string _apiKey;
        public VtsService(IConfiguration configuration)
        {
        }

        public async Task<VtsResponseModel> ValidateVehicleWeighbridgeCoordinateAsync(string vehicleNo, string bridgeNo, ExternalUrlActivationModel urlActivationModel)
        {
            _vtsUrl = urlActivationModel?.BaseUrl ?? "";
            _apiKey = urlActivationModel?.ApiKey ?? "";
            var api_url = "eravana/weighbridge-check";

            // Values are placed into the query as given. For example, base "b", vehicle "V1" and
            // bridge "7" give "b/eravana/weighbridge-check?vehicle_no=V1&bridge_no=7".
            string url = $"{_vtsUrl}/{api_url}?vehicle_no={vehicleNo}&bridge_no={bridgeNo}";

            try
            {
                using (HttpClient client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Clear();

                    // Add API key in custom header
                    client.DefaultRequestHeaders.Add("x-api-key", _apiKey);

                    // Accept JSON as response
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false);

                    // The thrown HttpRequestException carries the status code, the reason phrase
                    // and the body. The catch below wraps it, so callers see an
                    // InvalidOperationException whose message starts "From VTS_VTS API call
                    // failed".
                    if (!response.IsSuccessStatusCode)
                    {
                        var errorResponse = await response.Content.ReadAsStringAsync();
                        throw new HttpRequestException(
                            $"VTS API call failed. Status: {(int)response.StatusCode} - {response.ReasonPhrase}. Response: {errorResponse}");
                    }

                    var responseString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    // No serializer options are passed, so System.Text.Json matches property names
                    // case-sensitively against the model.
                    var responseObject = JsonSerializer.Deserialize<VtsResponseModel>(responseString);

                    if (responseString != null && responseObject !=null)
                    {
                        responseObject.JsonString = responseString ?? "";
                    }

                    return responseObject;
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("From VTS_" + ex.Message, ex);
            }
        }

        public async Task<VehicleLocationValidationResponseModel> ValidateVehicleLocationAsync( string vehicleNo, string areaType, string areaId, ExternalUrlActivationModel urlActivationModel)
        {
            _vtsUrl = urlActivationModel?.BaseUrl ?? "";
            _apiKey = urlActivationModel?.ApiKey ?? "";

            var api_url = "vehicle-location-validation";
            // Trimming the trailing '/' keeps base "b/" from producing
            // "b//vehicle-location-validation".
            string url = _vtsUrl.TrimEnd('/') + "/" + api_url;
            var requestObject = new VehicleLocationValidationRequestParam { VehicleNo = vehicleNo,AreaType = areaType,AreaId = areaId};


            try
            {
                using (HttpClient client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Clear();

                    // Add API key in custom header
                    client.DefaultRequestHeaders.Add("X-API-Key", _apiKey);
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    var content = new StringContent(JsonSerializer.Serialize(requestObject), Encoding.UTF8, "application/json");

                    HttpResponseMessage response = await client.PostAsync(url, content).ConfigureAwait(false);

                    // The body is read whatever the status. Only an empty body yields null, and a
                    // non-empty error body is parsed as if it were a normal response.
                    var responseString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                    if (string.IsNullOrEmpty(responseString))
                    {
                        return null;

                    }
                    var responseObject = JsonSerializer.Deserialize<VehicleLocationValidationResponseModel>(responseString);

                    if (responseObject != null)
                    {
                        // The raw reply text is kept alongside the parsed fields so callers can
                        // store or inspect the exact response.
                        responseObject.JsonString = responseString;
                    }

                    return responseObject;
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("From VTS_" + ex.Message, ex);
            }
        }

        
    }
}
