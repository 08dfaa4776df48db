/*
 * Two vehicle checks, each given a per-call activation model: one against a weighbridge by its
 * number, one against an area given by type and id.
 */
using evvaFen.Model.Model;
using System.Threading.Tasks;

namespace ExternalApiService.VtsService;

public interface IVtsService
{
    Task<VtsResponseModel?> ValidateVehicleWeighbridgeCoordinateAsync(string vehicleNo, string bridgeNo, ExternalUrlActivationModel urlActivationModel);
    Task<VehicleLocationValidationResponseModel?> ValidateVehicleLocationAsync(string vehicleNo, string areaType, string areaId, ExternalUrlActivationModel urlActivationModel);
}
