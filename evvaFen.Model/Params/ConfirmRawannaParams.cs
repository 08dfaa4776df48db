/*
 * ConfirmRawannaParam wraps a Data list of confirmation records. Each record holds credentials,
 * RawannaNo, LeaseId, a weight as text, two images, Rfid, WeighbridgeNo, VehicleNo and
 * TransactionType, all nullable.
 */
using System.Collections.Generic;

namespace evvaFen.Model.Params
{
    public class ConfirmRawannaParam
    {
        /// <summary>
        /// Data starts as null, not as an empty list, until it is assigned.
        /// </summary>
        public List<ConfirmRawannaDataParam> Data { get; set; }
    }
    public class ConfirmRawannaDataParam
    {
        public string? SsoId { get; set; }
        public string? Password { get; set; }
        public string? RawannaNo { get; set; }
        public string? LeaseId { get; set; }
        public string? Weight { get; set; }
        public string? FrontImage { get; set; }
        public string? RearImage { get; set; }
        public string? Rfid { get; set; }
        public string? WeighbridgeNo { get; set; }
        public string? VehicleNo { get; set; }
        public string? TransactionType { get; set; }
    }
}
