/*
 * Reduced confirmation request: a Data list of records holding only credentials, rawannaNo,
 * leaseId, weight and the two images. It leaves out the Rfid, WeighbridgeNo, VehicleNo and
 * TransactionType fields of ConfirmRawannaDataParam.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Collections.Generic;

namespace evvaFen.Model.Params
{
    public class SanitizedConfirmRawannaParam
    {
        public List<SanitizedConfirmRawannaDataParam> Data { get; set; }
    }
    public class SanitizedConfirmRawannaDataParam
    {
        public string? ssoId { get; set; }
        public string? password { get; set; }
        public string? rawannaNo { get; set; }
        public string? leaseId { get; set; }
        public string? weight { get; set; }
        public string? frontImage { get; set; }
        public string? rearImage { get; set; }
    }
}
