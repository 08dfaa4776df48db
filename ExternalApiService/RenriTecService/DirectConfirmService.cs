/*
 * Three methods share one flow. Each serializes its parameter object to JSON, encodes it with
 * DMGENCODEDECODE.DMGNewEncode using both keys, and posts it as a form with encData, weighbridgeNo
 * and providerId to a fixed path under the per-call base URL. The reply is decoded and its doubled
 * quotes collapsed. The methods differ only in parameter type, path and timeout. The injected
 * configuration is never read. Every failure, including a non-success status, is rethrown as
 * InvalidOperationException with "From DOMG_" before the original message.
 */
using evvaFen.Model.Model;
using evvaFen.Model.Params;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace ExternalApiService.RenriTecService;

public class DirectConfirmService(IConfiguration configuration) : IDirectConfirmService
{
    /// <summary>
    /// Set on each call from the activation model's base URL; kept per instance, so calls on
    /// other instances cannot overwrite it between the write and the read.
    /// </summary>
    private string? _renriTecUrl;

    /// <summary>
    /// Returns the decoded reply text, or null when the body is empty or whitespace. Encoding takes
    /// both encKey and devKey, but decoding takes only encKey.
    /// </summary>
    public async Task<string?> GenerateConfirmRawanna(SanitizedRawannaParam payLoad, string devKey, string encKey, string providerId, string weighbridgeNo, ExternalUrlActivationModel externalUrl)
    {
        try
        {
            // Unlike the ANPR call there is no null check on externalUrl, so a null model throws
            // here and the catch wraps it. A null BaseUrl leaves just the path,
            // "/eravanna/generateConfirmRawanna/".
            _renriTecUrl = externalUrl.BaseUrl ?? "";
            // Plain concatenation: a base ending in a slash yields a doubled slash before
            // "eravanna".
            var url = _renriTecUrl + "/eravanna/generateConfirmRawanna/";

            var payload = JsonConvert.SerializeObject(payLoad);
            var encryptedPayload = DMGENCODEDECODE.DMGNewEncode(payload, encKey, devKey);

            using (var client = new HttpClient())
            {
                // Replaces the 100 second HttpClient default. A reply slower than five minutes
                // cancels the request, and the catch wraps that.
                client.Timeout = TimeSpan.FromMinutes(5);
                // A null weighbridgeNo is sent as an empty field, while providerId goes in as
                // given.
                var form = new Dictionary<string, string>
            {
                { "encData", encryptedPayload },
                { "weighbridgeNo", weighbridgeNo ?? "" },
                { "providerId", providerId }
            };

                using (var content = new FormUrlEncodedContent(form))
                using (var response = await client.PostAsync(url, content))
                {
                    // A non-success status throws before the body is read, so an error body is
                    // never decoded.
                    response.EnsureSuccessStatusCode();
                    var responseString = await response.Content.ReadAsStringAsync();

                    if (string.IsNullOrWhiteSpace(responseString))
                        return null;

                    // Collapses doubled quotes around a value into single quotes, e.g. ""ABC""
                    // becomes "ABC". The match is lazy, so each pair is handled separately, and an
                    // empty value "" followed by a separator or space is not taken as an opening.
                    return Regex.Replace(
                        DMGENCODEDECODE.DMGNewDecode(responseString, encKey), "\"\"(?![\\s,:\\]}])(.*?)\"\"", "\"$1\"");
                }
            }
        }
        catch (Exception ex)
        {
            // The original exception is kept as the inner exception, so its stack trace survives.
            throw new InvalidOperationException("From DOMG_" + ex.Message, ex);
        }
    }

    /// <summary>
    /// Same steps and five-minute timeout as GenerateConfirmRawanna, but takes a transit pass
    /// parameter and posts to "/tp/generateConfirmTransitPass/".
    /// </summary>
    public async Task<string?> GenerateConfirmTransitPass(SanitizedTransitPassParam payLoad, string devKey, string encKey, string providerId, string weighbridgeNo, ExternalUrlActivationModel externalUrl)
    {
        try
        {
            _renriTecUrl = externalUrl.BaseUrl ?? "";
            var url = _renriTecUrl + "/tp/generateConfirmTransitPass/";

            var payload = JsonConvert.SerializeObject(payLoad);
            var encryptedPayload = DMGENCODEDECODE.DMGNewEncode(payload, encKey, devKey);

            using (var client = new HttpClient())
            {
                client.Timeout = TimeSpan.FromMinutes(5);
                var form = new Dictionary<string, string>
            {
                { "encData", encryptedPayload },
                { "weighbridgeNo", weighbridgeNo ?? "" },
                { "providerId", providerId }
            };

                using (var content = new FormUrlEncodedContent(form))
                using (var response = await client.PostAsync(url, content))
                {
                    response.EnsureSuccessStatusCode();
                    var responseString = await response.Content.ReadAsStringAsync();

                    if (string.IsNullOrWhiteSpace(responseString))
                        return null;

                    // Uses the same quote-collapsing pattern as GenerateConfirmRawanna, so all
                    // replies are shaped alike.
                    return Regex.Replace(
                        DMGENCODEDECODE.DMGNewDecode(responseString, encKey), "\"\"(?![\\s,:\\]}])(.*?)\"\"", "\"$1\"");
                }
            }
        }
        catch (Exception ex)
        {
            throw new InvalidOperationException("From DOMG_" + ex.Message, ex);
        }
    }

    /// <summary>
    /// Same flow as GenerateConfirmRawanna but posts to generatbriviLin and sets no timeout, so the
    /// 100 second HttpClient default applies.
    /// </summary>
    public async Task<string?> ConfirmRawanna(SanitizedConfirmRawannaParam payLoad, string devKey, string encKey, string providerId, string weighbridgeNo, ExternalUrlActivationModel externalUrl)
    {
        try
        {
            _renriTecUrl = externalUrl.BaseUrl ?? "";
            var url = _renriTecUrl + "/eravanna/generatbriviLin/";

            var payload = JsonConvert.SerializeObject(payLoad);
            var encryptedPayload = DMGENCODEDECODE.DMGNewEncode(payload, encKey, devKey);

            using (var client = new HttpClient())
            {
                var form = new Dictionary<string, string>
            {
                { "encData", encryptedPayload },
                { "weighbridgeNo", weighbridgeNo ?? "" },
                { "providerId", providerId }
            };

                using (var content = new FormUrlEncodedContent(form))
                using (var response = await client.PostAsync(url, content))
                {
                    // As in the other two methods, a failing status stops the call here before any
                    // decoding.
                    response.EnsureSuccessStatusCode();
                    var responseString = await response.Content.ReadAsStringAsync();

                    if (string.IsNullOrWhiteSpace(responseString))
                        return null;

                    return Regex.Replace(
                        DMGENCODEDECODE.DMGNewDecode(responseString, encKey), "\"\"(?![\\s,:\\]}])(.*?)\"\"", "\"$1\"");
                }
            }
        }
        catch (Exception ex)
        {
            throw new InvalidOperationException("From DOMG_" + ex.Message, ex);
        }
    }
}
