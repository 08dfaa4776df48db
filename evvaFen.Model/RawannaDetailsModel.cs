/*
 * Rawanna record with every value kept as a string: vehicle and RFID, rawanna and serial numbers,
 * consignee, mineral and lease data, amounts, weights, driver, timestamps, status, message and
 * flag text. Each property starts empty, so nothing is null after construction unless a caller
 * assigns null. A blank field cannot be told apart from one that was never filled.
 */
namespace evvaFen.Model
{
    public class RawannaDetailsModel
    {
        public string VehicleNo { get; set; } = string.Empty;
        public string RFID { get; set; } = string.Empty;
        public string RawannaNo { get; set; } = string.Empty;
        public string SerialNo { get; set; } = string.Empty;
        public string ConfirmStatus { get; set; } = string.Empty;
        public string ConsigneeName { get; set; } = string.Empty;
        public string UnTime { get; set; } = string.Empty;
        public string MineralName { get; set; } = string.Empty;
        public string Location { get; set; } = string.Empty;
        public string LeaseNo { get; set; } = string.Empty;
        public string LeaseId { get; set; } = string.Empty;
        /// <summary>
        /// Amounts and weights are text, so a royalty of 250.50 is held as the string "250.50" and
        /// must be parsed before any sum; the format depends on whoever fills it.
        /// </summary>
        public string ApproxRoyalty { get; set; } = string.Empty;
        public string ApproxDMFT { get; set; } = string.Empty;
        public string ApproxNEMT { get; set; } = string.Empty;
        public string ApproxTotalAmt { get; set; } = string.Empty;
        public string ExactRoyalty { get; set; } = string.Empty;
        public string ApproxWeight { get; set; } = string.Empty;
        public string VehicleWeightT { get; set; } = string.Empty;
        public string NetWeightT { get; set; } = string.Empty;
        public string TransportMode { get; set; } = string.Empty;
        public string VehicleName { get; set; } = string.Empty;
        public string DriverName { get; set; } = string.Empty;
        public string DriverMBNo { get; set; } = string.Empty;
        /// <summary>
        /// Times are text too, so their format and time zone are set by the code that fills them,
        /// not by this type.
        /// </summary>
        public string ApproxTime { get; set; } = string.Empty;
        public string CTime { get; set; } = string.Empty;
        public string CreatedOn { get; set; } = string.Empty;
        public string ConfirmOn { get; set; } = string.Empty;
        /// <summary>
        /// PrevNetWeight sits beside NetWeightT as a separate string; this type does not relate the
        /// two.
        /// </summary>
        public string PrevNetWeight { get; set; } = string.Empty;
        public string IsTp { get; set; } = string.Empty;
        public string Message { get; set; } = string.Empty;
        public string Flag { get; set; } = string.Empty;
        public string ConsigneeAddress { get; set; } = string.Empty;
        public string NameOfLessee { get; set; } = string.Empty;
        public string ApproxRSMET { get; set; } = string.Empty;
        public string RoyaltySecureRate { get; set; } = string.Empty;
        public string CollectionThrough { get; set; } = string.Empty;
        public string ExpireOn { get; set; } = string.Empty;
        public string GeneratedOn { get; set; } = string.Empty;
        public string ApproximateDistance { get; set; } = string.Empty;
        public string WeighBridge { get; set; } = string.Empty;
    }
}
