/*
 * Contract for three encoded form posts. Each returns the decoded reply text, or null when the
 * reply body is empty or whitespace.
 */
using evvaFen.Model.Model;
using evvaFen.Model.Params;
using System.Threading.Tasks;

namespace ExternalApiService.RenriTecService;

public interface IDirectConfirmService
{
    Task<string?> GenerateConfirmRawanna(SanitizedRawannaParam payLoad, string devKey, string encKey, string providerId, string weighbridgeNo, ExternalUrlActivationModel externalUrl);
    Task<string?> GenerateConfirmTransitPass(SanitizedTransitPassParam payLoad, string devKey, string encKey, string providerId, string weighbridgeNo, ExternalUrlActivationModel externalUrl);
    /// <summary>
    /// Takes SanitizedConfirmRawannaParam, a different type from the SanitizedRawannaParam that
    /// GenerateConfirmRawanna takes.
    /// </summary>
    Task<string?> ConfirmRawanna(SanitizedConfirmRawannaParam payLoad, string devKey, string encKey, string providerId, string weighbridgeNo, ExternalUrlActivationModel externalUrl);
}
