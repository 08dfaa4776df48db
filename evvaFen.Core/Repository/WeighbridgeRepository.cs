/*
 * Maps weighbridge operations onto SQL Server stored procedures and one SQL batch through
 * IDapperContext. Each method builds parameters, mostly turning null strings into empty ones, then
 * calls the context and returns the row, list or status it yields. Every exception is rethrown as
 * InvalidOperationException with the same message and the original as inner exception. This
 * includes the context's error when a single-row query finds nothing. The two output-parameter
 * methods reduce the procedure's message to 1 or 0.
 */
using Dapper;
using evvaFen.Core.DataAccessLayer;
using evvaFen.Core.IRepository;
using evvaFen.Model.Model;
using evvaFen.Model.Params;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace evvaFen.Core.Repository
{
    public class WeighbridgeRepository : IWeighbridgeRepository
    {
        private readonly IDapperContext _dapperContext;

        public WeighbridgeRepository(IDapperContext dapperContext)
        {
            _dapperContext = dapperContext;
        }

        public async Task<VehicleValidationModel> RfidVehicleValidationWithoutAnprAsync(VehicleValidParam param)
        {
            try
            {
                // Null inputs become empty strings, so the procedure receives "" rather than a
                // database null for these fields.
                var parameters = new DynamicParameters(new
                {
                    Action = "A",
                    RFID = param.RFID ?? "",
                    VEHICLE_NO = param.VehicleNo ?? "",
                    MAC_ADDRESS = param.Device_Mac ?? "",
                    AccessCode = param.AccessCode ?? ""
                });

                var query = "[dbo].[USP_ValidateRFIDVehicleSaveTripDetails]";
                return await _dapperContext.GetSingleAsync<VehicleValidationModel>(query, parameters, System.Data.CommandType.StoredProcedure);
            }
            catch (Exception ex)
            {
                // Callers therefore catch a single exception type for every failure here, with the
                // cause still available as InnerException.
                throw new InvalidOperationException(ex.Message, ex);
            }
        }

        /// <summary>
        /// ANPR variant: adds OCR match, OCR image, vehicle correction, ANPR status and direction,
        /// and calls the _Anpr procedure with Action A.
        /// </summary>
        public async Task<VehicleValidationModel> RfidVehicleValidationAsync(VehicleValidParam param)
        {
            try
            {
                // isOcrMatch defaults to "0" when null, unlike the other fields, which default to
                // empty strings.
                var parameters = new DynamicParameters(new
                {
                    Action = "A",
                    RFID = param.RFID ?? "",
                    VEHICLE_NO = param.VehicleNo ?? "",
                    MAC_ADDRESS = param.Device_Mac ?? "",
                    AccessCode = param.AccessCode ?? "",
                    isOcrMatch = param.IsOcrMatch ?? "0",
                    OCRImage = param.OcrImage ?? "",
                    IsVehicleUpdated = param.IsVehicleUpdated ?? "",
                    UpdatedVehicleByWB = param.UpdatedVehicleByWB ?? "",
                    Anpr_Status = param.AnprStatus ?? "",
                    Directional = param.Directional ?? ""
                });

                var query = "[dbo].[USP_ValidateRFIDVehicleSaveTripDetails_Anpr]";
                return await _dapperContext.GetSingleAsync<VehicleValidationModel>(query, parameters, System.Data.CommandType.StoredProcedure);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Uses the same _Anpr procedure as RfidVehicleValidationAsync but sends Action B.
        /// </summary>
        public async Task<VehicleValidationModel> SavedCapturedWeightAsync(VehicleValidParam param)
        {
            try
            {
                // C_WEIGHT is passed as given, without the null default the string fields get.
                var parameters = new DynamicParameters(new
                {
                    Action = "B",
                    RFID = param.RFID ?? "",
                    AccessCode = param.AccessCode ?? "",
                    C_WEIGHT = param.C_Weight,
                    tripType = param.TripType ?? ""
                });

                var query = "[dbo].[USP_ValidateRFIDVehicleSaveTripDetails_Anpr]";
                return await _dapperContext.GetSingleAsync<VehicleValidationModel>(query, parameters, System.Data.CommandType.StoredProcedure);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns every row for the machine id; the explicit 60 is the command timeout in seconds.
        /// </summary>
        public async Task<List<WeighbridgeDetailsModel>> GetWeighbridgeDetailsByMachineIdAsync(MachineIdParam machine)
        {
            try
            {
                var parameters = new DynamicParameters(new
                {
                    machineId = machine.MachineId ?? ""
                });

                var query = "[dbo].[usp_GetAccessCodeByMachineId]";
                return await _dapperContext.GetAllAsync<WeighbridgeDetailsModel>(query, parameters, 60, System.Data.CommandType.StoredProcedure);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(ex.Message, ex);
            }
        }

        public async Task<List<WeighbridgeDetails>> GetWeighbridgeDetailsByWbNoAsync(string weighbridgeNo, string ssoid)
        {
            try
            {
                // ssoid gets no null default and goes through unchanged, unlike the weighbridge
                // number.
                var parameters = new DynamicParameters(new
                {
                    Action = "A",
                    WeighBridgeNo = weighbridgeNo ?? "",
                    SSOID = ssoid
                });

                var query = "[dbo].[USP_GETWeighbridgeDetailsByWbNo]";
                return await _dapperContext.GetAllAsync<WeighbridgeDetails>(query, parameters, 60, System.Data.CommandType.StoredProcedure);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(ex.Message, ex);
            }
        }

        public async Task<VehicleValidationModel> RfidValidateAndInsertVehicleAsync(RfidValidateInsertVehicleParam param)
        {
            try
            {
                // Action comes from the caller here rather than being fixed, and the RFID value is
                // read from the RFIDS property.
                var parameters = new DynamicParameters(new
                {
                    Action = param.Action,
                    RFID = param.RFIDS ?? "",
                    VEHICLE_NO = param.VehicleNo ?? ""
                });

                var query = "[dbo].[USP_CheckRFIDWithVehicleAndInsert]";
                return await _dapperContext.GetSingleAsync<VehicleValidationModel>(query, parameters, System.Data.CommandType.StoredProcedure);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(ex.Message, ex);
            }
        }

        public async Task<int> SaveJsonContentAsync(string jsonContent, string usedFor)
        {
            try
            {
                // One text batch first deletes JsonLog rows created more than seven days before
                // now, then inserts the new row and selects its identity. Example: a row from nine
                // days earlier is removed before the insert; if the new row gets identity 42, the
                // method returns 42.
                var sql = @"

                                DELETE  FROM  JsonLog WHERE DTM_CREATED_ON < DATEADD(DAY, -7, GETDATE());

                                INSERT INTO JsonLog (VCH_JsonContent, VCH_UsedFor)
                                VALUES (@Json, @UsedFor);

                                SELECT CAST(SCOPE_IDENTITY() AS INT);
                            ";

                // ExecuteScalarAsync defaults to CommandType.Text, which this batch needs; Json
                // and UsedFor bind to @Json and @UsedFor.
                return await _dapperContext.ExecuteScalarAsync<int>(sql, new { Json = jsonContent ?? "", UsedFor = usedFor ?? "" });
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(ex.Message, ex);
            }
        }

        public async Task<List<ExternalUrlActivationModel>> GetExternalUrlActivationAsync()
        {
            try
            {
                var parameters = new DynamicParameters(new
                {
                    Action = "A"
                });

                var query = "[dbo].[USP_GetUrls]";
                return await _dapperContext.GetAllAsync<ExternalUrlActivationModel>(query, parameters, 60, System.Data.CommandType.StoredProcedure);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(ex.Message, ex);
            }
        }

        public async Task<int> SaveResetRawanaAppAsync(ResetRawanaApp model)
        {
            try
            {
                var parameters = new DynamicParameters();
                parameters.Add("@pAction", "A");
                // AccessCode goes in as @pWbNo without a null default.
                parameters.Add("@pWbNo", model.AccessCode);
                // The output parameter holds up to 200 characters and is filled only after
                // ExecNonQueryAsync completes, so it must be read after the await.
                parameters.Add("@PMSG_OUT", dbType: System.Data.DbType.String, direction: System.Data.ParameterDirection.Output, size: 200);

                var query = "USP_ResetRawanaApp";
                await _dapperContext.ExecNonQueryAsync(query, parameters, System.Data.CommandType.StoredProcedure);
                // Exactly "1" gives 1; null, "0" or any other text gives 0, and the affected-row
                // count is not used.
                return parameters.Get<string>("@PMSG_OUT") == "1" ? 1 : 0;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(ex.Message, ex);
            }
        }

        public async Task<int> InsertTriggerVehicleClassAsync(TriggerVehicleClassParam trigger)
        {
            try
            {
                var parameters = new DynamicParameters();
                parameters.Add("@pAction", "A");
                // The trigger's TID property is sent as @pUID.
                parameters.Add("@pUID", trigger.TID ?? "");
                parameters.Add("@pAccessCode", trigger.AccessCode ?? "");
                parameters.Add("@pDirectional", trigger.Directional ?? "");
                parameters.Add("@PMSG_OUT", dbType: System.Data.DbType.String, direction: System.Data.ParameterDirection.Output, size: 200);

                var query = "USP_InsertTriggerVehicleClass";
                await _dapperContext.ExecNonQueryAsync(query, parameters, System.Data.CommandType.StoredProcedure);
                // Same mapping as SaveResetRawanaAppAsync: 1 only for the literal "1".
                return parameters.Get<string>("@PMSG_OUT") == "1" ? 1 : 0;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(ex.Message, ex);
            }
        }
    }
}
