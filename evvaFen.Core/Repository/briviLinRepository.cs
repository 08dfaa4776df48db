/*
 * Three async methods each turn a request object into named Dapper parameters, optionally add
 * fields taken from an earlier confirmation response, and call a stored procedure through the
 * shared IDapperContext, mapping the first row to briviLinResponseModel. Null text fields are sent
 * as empty strings rather than database NULLs. A request with no data gets a locally built
 * response with Status "400", and the database is never called. Any exception raised inside a
 * method is rethrown as InvalidOperationException, with the original kept as the inner exception.
 * The only state held is the context, so the methods can be called in any order.
 */
using Dapper;
using evvaFen.Core.DataAccessLayer;
using evvaFen.Core.IRepository;
using evvaFen.Model.Model;
using evvaFen.Model.Params;
using System.Data;

namespace evvaFen.Core.Repository
{
    /// <summary>
    /// Repository for mineral dispatch permit (briviLin) and transit pass requests; every write
    /// goes through a stored procedure via IDapperContext and returns the procedure's first row as
    /// the response.
    /// </summary>
    public class briviLinRepository : IbriviLinRepository
    {
        /// <summary>
        /// Shared by all three methods; no connection or transaction is kept between calls.
        /// </summary>
        private readonly IDapperContext _dapperContext;

        public briviLinRepository(IDapperContext dapperContext)
        {
            _dapperContext = dapperContext;
        }
        /// <summary>
        /// The confirm argument is optional. When it is null, or has a status other than 200 or
        /// 301, only the request fields are sent to the procedure. With status 200 and detail
        /// present, the permit number, date, count, royalty, status and balance from the
        /// confirmation are added. With status 301, its message is added instead.
        /// </summary>
        public async Task<briviLinResponseModel> SavebriviLinDataAsync(briviLinParam param, ConfirmRawannaResponseModel confirm)
        {
            try
            {
                bool confirmUpdate = false;
                // All three conditions must hold; a 200 response with null detail sets no flag, so
                // none of the six confirmation parameters are added.
                if (confirm != null && confirm.confirmRawannaDetail != null && confirm.Status == 200 )
                {
                    confirmUpdate = true;
                }
                // This default object is returned only on the empty-input path below; on success
                // the procedure's row is returned instead, so its "Success" values never reach the
                // caller.
                briviLinResponseModel responseModel = new briviLinResponseModel
                {
                    Status = "200", // Default status for success
                    Message = "Success",
                    RecordsProcessed = 0,
                    RecordsSaved = 0
                };

                // Checked before reading Data[0], so an empty list returns here instead of
                // throwing an index error.
                if (param == null || param.Data == null || param.Data.Count == 0)
                {
                    responseModel.Status = "400"; // Bad Request for no data
                    responseModel.Message = "No data provided";
                    return responseModel;
                }

                // Only the first item of Data is sent; any further items in the list are not read.
                var objparam = param.Data[0];
                // Parameter names must match the stored procedure's parameter names exactly,
                // including their spelling as written here; Dapper binds by name, not by position.
                var queryParameters = new DynamicParameters();
                queryParameters.Add("@pAction", "C");
                queryParameters.Add("@pSsoId", objparam.SsoId ?? "");
                queryParameters.Add("@pPassword", objparam.Password ?? "");
                queryParameters.Add("@pMineralId", objparam.MineralId ?? "");
                queryParameters.Add("@pMineralUsedFor", objparam.MineralUsedFor ?? "");
                queryParameters.Add("@pTranportMode", objparam.TranportMode ?? "");
                queryParameters.Add("@pLeaseId", objparam.LeaseId ?? "");
                queryParameters.Add("@pApproxTime", objparam.ApproxTime ?? "");
                queryParameters.Add("@pVehicleTypeId", objparam.VehicleTypeId ?? "");
                queryParameters.Add("@pVehicleNo", objparam.VehicleNo ?? "");
                queryParameters.Add("@pDriverMobNo", objparam.DriverMobNo ?? "");
                queryParameters.Add("@pDriverName", objparam.DriverName ?? "");
                queryParameters.Add("@pGrossWeight", objparam.GrossWeight ?? "");
                queryParameters.Add("@pAdditionalComment", objparam.AdditionalComment ?? "");
                queryParameters.Add("@pRemarks", objparam.Remarks ?? "");
                queryParameters.Add("@pConsigneeId", objparam.ConsigneeId ?? "");
                queryParameters.Add("@pConsigneeName", objparam.ConsigneeName ?? "");
                queryParameters.Add("@pConsigneeAddress", objparam.ConsigneeAddress ?? "");
                queryParameters.Add("@pConsigneeGSTIN", objparam.ConsigneeGSTIN ?? "");
                queryParameters.Add("@pConsigneeDistance", objparam.ConsigneeDistance ?? "");
                queryParameters.Add("@pVehicleID", objparam.VehicleID ?? "");
                queryParameters.Add("@pTareWeight", objparam.TareWeight ?? "");
                queryParameters.Add("@pVehMaxCapacity", objparam.VehMaxCapacity ?? "");
                queryParameters.Add("@pFrontImage", objparam.FrontImage ?? "");
                queryParameters.Add("@pRearImage", objparam.RearImage ?? "");
                queryParameters.Add("@pUsedInNH", objparam.UsedInNH ?? "");
                queryParameters.Add("@pCollectionAgainst", objparam.CollectionAgainst ?? "");
                queryParameters.Add("@pRoyaltyScheduleId", objparam.RoyaltyScheduleId ?? "");
                queryParameters.Add("@pStockLocId", objparam.StockLocId ?? "");
                queryParameters.Add("@pMixtureType", objparam.MixtureType ?? "");
                queryParameters.Add("@pAddressId", objparam.AddressId ?? "");
                queryParameters.Add("@pRfid", objparam.Rfid ?? "");
                queryParameters.Add("@pWeighbridgeno", objparam.Weighbridgeno ?? "");

                // The 200 and 301 branches cannot both run, because Status has a single value; the
                // procedure receives either the confirmation detail, the message, or neither.
                if (confirmUpdate)
                {
                    queryParameters.Add("@pbriviLinNo", confirm?.confirmRawannaDetail?.briviLinNo ?? "");
                    queryParameters.Add("@pRawannaDate", confirm?.confirmRawannaDetail?.rawannaDate ?? "");
                    queryParameters.Add("@pRawannaCount", confirm?.confirmRawannaDetail?.rawannaCount ?? "");
                    queryParameters.Add("@pRoyaltyamount", confirm?.confirmRawannaDetail?.Royaltyamount ?? "");
                    queryParameters.Add("@pStatus", confirm?.confirmRawannaDetail?.status ?? "");
                    queryParameters.Add("@pAvailBal", confirm?.confirmRawannaDetail?.availBal ?? "");
                }
                // The message is taken from the top-level response, not from confirmRawannaDetail,
                // so it is added even when the detail is null.
                if (confirm != null && confirm.Status == 301)
                {
                    queryParameters.Add("@pMessageDiscription", confirm?.MessageDiscription ?? "");
                }

                string cmdText = @"[dbo].[USP_SaveDataToGeneratebriviLin]";
                // The procedure's first row becomes the response, so Status, Message and the
                // record counts come from the database on this path.
                return await _dapperContext.GetSingleAsync<briviLinResponseModel>(cmdText, queryParameters, CommandType.StoredProcedure);
            }
            catch (Exception ex)
            {
                // Wraps failures from the database call, and from the code above, in a single
                // exception type; the message stays the same and the original stack remains
                // reachable through InnerException.
                throw new InvalidOperationException(ex.Message, ex);
            }
        }
        /// <summary>
        /// Follows the same pattern as the permit save, but reads fields directly from param rather
        /// than from a Data list. From a confirmation with Status 200 and non-null Data it takes
        /// only the transit pass number. From a confirmation with Status 301 it takes only the
        /// message.
        /// </summary>
        public async Task<briviLinResponseModel> SaveeTransitDataAsync(eTransitPassParam param, ConfirmTransitPassResponseModel confirm)
        {
            try
            {
                briviLinResponseModel responseModel = new briviLinResponseModel
                {
                    Status = "200", // Default status for success
                    Message = "Success",
                    RecordsProcessed = 0,
                    RecordsSaved = 0
                };

                // Only a null param is rejected here; a param whose fields are all null still
                // reaches the procedure, with every text field sent as an empty string.
                if (param == null)
                {
                    responseModel.Status = "400"; // Bad Request for no data
                    responseModel.Message = "No data provided";
                    return responseModel;
                }

                var queryParameters = new DynamicParameters();
                queryParameters.Add("@pAction", "C");
                queryParameters.Add("@pSsoId", param.SsoId ?? string.Empty);
                queryParameters.Add("@pPassword", param.Password ?? string.Empty);
                queryParameters.Add("@pDealerEnrolId", param.DealerEnrolId ?? string.Empty);
                queryParameters.Add("@pStockLocId", param.StockLocId ?? string.Empty);
                queryParameters.Add("@pMineralId", param.MineralId ?? string.Empty);
                queryParameters.Add("@pGrossWeight", param.GrossWeight ?? string.Empty);
                queryParameters.Add("@pConsigneeId", param.ConsigneeId ?? string.Empty);
                queryParameters.Add("@pConsigneeName", param.ConsigneeName ?? string.Empty);
                queryParameters.Add("@pConsigneeAddress", param.ConsigneeAddress ?? string.Empty);
                queryParameters.Add("@pConsigneeDistance", param.ConsigneeDistance ?? string.Empty);
                queryParameters.Add("@pConsigneeGstNo", param.ConsigneeGstNo ?? string.Empty);
                queryParameters.Add("@pApproxDistance", param.ApproxDistance ?? string.Empty);
                queryParameters.Add("@pApproxTime", param.ApproxTime ?? string.Empty);
                queryParameters.Add("@pVehicleId", param.VehicleId ?? string.Empty);
                queryParameters.Add("@pVehicleRegNo", param.VehicleRegNo ?? string.Empty);
                queryParameters.Add("@pTareWeight", param.TareWeight ?? string.Empty);
                queryParameters.Add("@pVehicleTypeId", param.VehicleTypeId ?? string.Empty);
                queryParameters.Add("@pVehicleMaxCapicity", param.VehicleMaxCapicity ?? string.Empty);
                queryParameters.Add("@pDriverName", param.DriverName ?? string.Empty);
                queryParameters.Add("@pDriverMobileNo", param.DriverMobileNo.ToString() ?? string.Empty);
                queryParameters.Add("@pMineralUsedFor", param.MineralUsedFor ?? string.Empty);
                queryParameters.Add("@pFrontImage", param.FrontImage ?? string.Empty);
                queryParameters.Add("@pRearImage", param.RearImage ?? string.Empty);
                queryParameters.Add("@pUsedInNH", param.UsedInNH ?? string.Empty);
                queryParameters.Add("@pAdditionalComment", param.AdditionalComment ?? string.Empty);
                queryParameters.Add("@pConsigneeAddressId", param.ConsigneeAddressId ?? string.Empty);
                queryParameters.Add("@pMineralFormationId", param.MineralFormationId ?? string.Empty);
                queryParameters.Add("@pRfid", param.Rfid ?? string.Empty);
                queryParameters.Add("@pWeighBridgeNo", param.WeighBridgeNo ?? string.Empty);

                // The same three-way split as in the permit save: with 200 and Data, the pass
                // number is added; with 301, the message is added; any other status adds neither
                // parameter.
                if (confirm != null && confirm.Data != null && confirm.Status == 200)
                {
                    queryParameters.Add("@pTransitPassNo", confirm?.Data?.TransitPassNumber ?? "");
                }
                if (confirm != null && confirm.Status == 301)
                {
                    queryParameters.Add("@pMessageDiscription", confirm?.MessageDiscription ?? "");
                }
                string cmdText = @"[dbo].[USP_SaveDataToGenerateeTransitPass]";
                // Calls a different procedure from the permit save but maps its row to the same
                // response type.
                return await _dapperContext.GetSingleAsync<briviLinResponseModel>(cmdText, queryParameters, CommandType.StoredProcedure);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(ex.Message, ex);
            }
        }
        /// <summary>
        /// Records a confirmation request and its outcome in one call. The request fields come from
        /// the first item of param.Data. The royalty amount, the message and the confirm flag come
        /// from responseModel, which may be null.
        /// </summary>
        public async Task<briviLinResponseModel> InsertConfirmRawannaReqAsync(ConfirmRawannaParam param, RawannaConfirmResponseModel responseModel)
        {
            try
            {
                // Computed before the empty-input check, so it uses null-conditional access; when
                // param or Data is null, or Data is empty, objParam is null and nothing throws
                // here.
                var objParam = param?.Data?.Count > 0 ? param.Data[0] : null;
                // Maps the response to a 0/1 flag: only Status 200 gives 1, so a null response or,
                // for example, Status 301 gives 0.
                var isConfirm = (responseModel?.Status == 200) ? 1 : 0;
                string messageDis = responseModel?.MessageDiscription ?? string.Empty;
                string royaltyAmount = responseModel?.rawannaStatusDetail?.Royaltyamount ?? string.Empty;
                string transactionType = objParam?.TransactionType ?? string.Empty;
                briviLinResponseModel response = new briviLinResponseModel
                {
                    Status = "200", // Default status for success
                    Message = "Success",
                    RecordsProcessed = 0,
                    RecordsSaved = 0
                };
                // Returns before any parameter is built, even though the royalty amount and
                // message were already read from responseModel above.
                if (param == null || param.Data == null || param.Data.Count == 0)
                {
                    response.Status = "400"; // Bad Request for no data
                    response.Message = "No data provided";
                    return response;
                }
                var queryParameters = new DynamicParameters();
                // Uses "A" as the action code, where the two save methods use "C"; parameter names
                // here carry type prefixes such as VCH_, DEC_ and INT_.
                queryParameters.Add("@pAction", "A");
                queryParameters.Add("@VCH_SsoId", objParam?.SsoId ?? string.Empty);
                queryParameters.Add("@VCH_Password", objParam?.Password ?? string.Empty);
                queryParameters.Add("@VCH_RawannaNo", objParam?.RawannaNo ?? string.Empty);
                queryParameters.Add("@VCH_LeaseId", objParam?.LeaseId ?? string.Empty);
                queryParameters.Add("@DEC_Weight", objParam?.Weight?? string.Empty);
                queryParameters.Add("@VCH_FrontImage", objParam?.FrontImage ?? string.Empty);
                queryParameters.Add("@VCH_RearImage", objParam?.RearImage ?? string.Empty);
                queryParameters.Add("@VCH_RFID", objParam?.Rfid ?? string.Empty);
                queryParameters.Add("@VCH_WeighbridgeNo", objParam?.WeighbridgeNo ?? string.Empty);
                queryParameters.Add("@VCH_VehicleNo", objParam?.VehicleNo ?? string.Empty);
                queryParameters.Add("@VCH_Royaltyamount", royaltyAmount ?? string.Empty);
                queryParameters.Add("@VCH_TransactionType", transactionType ?? string.Empty);
                queryParameters.Add("@VCH_MessageDiscription", messageDis ?? string.Empty);
                // Sent as an int, not a string, unlike every other parameter in this method.
                queryParameters.Add("@INT_IsConfirm", isConfirm);
                string cmdText = @"[dbo].[USP_InsertConfirmRawannaReq]";
                return await _dapperContext.GetSingleAsync<briviLinResponseModel>(cmdText, queryParameters, CommandType.StoredProcedure);
            }
            catch (Exception ex)
            {
                // The same wrapping as in the two save methods, so callers handle a single
                // exception type across this repository.
                throw new InvalidOperationException(ex.Message, ex);
            }
        }
    }
}
