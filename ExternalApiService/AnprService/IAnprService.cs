/*
 * Contract for the single detection call, whose target URL comes from each call's activation
 * model.
 */
using evvaFen.Model.Model;
using evvaFen.Model.Params;
using System.Threading.Tasks;

namespace ExternalApiService.AnprService;

public interface IAnprService
{
    Task<AnprDetectResponseModel?> DetectAnprAsync(AnprDetectpParam anprDetectp, ExternalUrlActivationModel urlActivationModel);
}
