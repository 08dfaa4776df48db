/*
 * Posts a detection parameter object as JSON to a base URL passed in on each call and deserializes
 * the reply into a response model, keeping the raw reply text on it. The injected configuration is
 * never read. Any exception is rethrown as InvalidOperationException with "From ANPR_" before the
 * original message.
 */
using evvaFen.Model.Model;
using evvaFen.Model.Params;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace ExternalApiService.AnprService;

public class AnprService : IAnprService
{
    private string? _anprUrl;

    public AnprService(IConfiguration configuration) { }

    public async Task<AnprDetectResponseModel?> DetectAnprAsync(AnprDetectpParam anprDetectp, ExternalUrlActivationModel urlActivationModel)
    {
        try
        {
            // A null activation model or a null BaseUrl gives an empty string, which is passed to
            // PostAsync unchanged.
            _anprUrl = urlActivationModel?.BaseUrl ?? "";
            var payload = JsonConvert.SerializeObject(anprDetectp);

            using (var client = new HttpClient())
            {
                var content = new StringContent(payload, Encoding.UTF8, "application/json");
                var response = await client.PostAsync(_anprUrl, content);
                // The body is read without checking the status code.
                var responseString = await response.Content.ReadAsStringAsync();

                // An empty body returns null without trying to deserialize it.
                if (string.IsNullOrEmpty(responseString)) return null;
                var result = JsonConvert.DeserializeObject<AnprDetectResponseModel>(responseString);
                if (result != null)
                {
                    // Keeps the exact reply text next to the parsed fields.
                    result.JsonString = responseString ?? "";
                }
                return result;
            }
        }
        catch (Exception ex)
        {
            throw new InvalidOperationException("From ANPR_" + ex.Message, ex);
        }
    }
}
