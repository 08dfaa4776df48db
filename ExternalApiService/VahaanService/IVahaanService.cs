/*
 * Three vehicle lookups: details by registration number, a true or false validation, and a lookup
 * by RFID. Only the last two take an activation model.
 */
using evvaFen.Model.Model;
using evvaFen.Model.Params;
using System.Threading.Tasks;

namespace ExternalApiService.VahaanService;

public interface IVahaanService
{
    Task<VahaanVehicleDetailsModel?> GetVehicleDetailsAsync(string regNo);
    Task<bool> ValidateVehicleVahanAsync(string vehicleNo, ExternalUrlActivationModel urlActivationModel);
    Task<RfidVehicleResponseModel?> GetVehicleByRfidAsync(RfidRequestParam rfidRequest, ExternalUrlActivationModel urlActivationModel);
}
