/*
 * Declares the weighbridge data operations: lookups by weighbridge number or machine id, and RFID
 * and vehicle validation with or without ANPR data. It also declares weight capture, JSON logging,
 * URL listing, and reset and trigger records. WeighbridgeRepository implements each through
 * IDapperContext.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using evvaFen.Model.Model;
using evvaFen.Model.Params;

namespace evvaFen.Core.IRepository
{
    public interface IWeighbridgeRepository
    {
        Task<List<WeighbridgeDetails>>
            GetWeighbridgeDetailsByWbNoAsync(string weighbridgeNo, string ssoid);

        Task<VehicleValidationModel> RfidVehicleValidationWithoutAnprAsync(VehicleValidParam param);

        Task<VehicleValidationModel> RfidVehicleValidationAsync(VehicleValidParam param);

        /// <summary>
        /// Shares the validation parameter type, but the implementation sends only RFID, access
        /// code, weight and trip type.
        /// </summary>
        Task<VehicleValidationModel> SavedCapturedWeightAsync(VehicleValidParam param);
        
        Task<List<WeighbridgeDetailsModel>>GetWeighbridgeDetailsByMachineIdAsync(MachineIdParam machineId);

        Task<VehicleValidationModel> RfidValidateAndInsertVehicleAsync(RfidValidateInsertVehicleParam param);
        
        Task<int> SaveJsonContentAsync(string jsonContent, string usedFor);

        Task<List<ExternalUrlActivationModel>> GetExternalUrlActivationAsync();

        Task<int> SaveResetRawanaAppAsync(ResetRawanaApp model);

        Task<int> InsertTriggerVehicleClassAsync(TriggerVehicleClassParam trigger);
    }
}
