/*
 * Camel-cased counterpart of the briviLin request: SanitizedRawannaParam wraps a Data list of
 * SanitizedRawannaDataParam records with nullable string fields. With no naming attributes,
 * serialized keys follow these property names unless a serializer naming policy changes them.
 */
using System.Collections.Generic;

namespace evvaFen.Model.Params
{
    public class SanitizedRawannaParam
    {
        /// <summary>
        /// Data is null until it is assigned.
        /// </summary>
        public List<SanitizedRawannaDataParam> Data { get; set; }
    }
    /// <summary>
    /// Unlike briviLinDataParam, this record has no remarks, rfid or weighbridgeno fields, so a
    /// payload built from it never carries those keys.
    /// </summary>
    public class SanitizedRawannaDataParam
    {
        public string? ssoId { get; set; }
        public string? password { get; set; }
        public string? mineralId { get; set; }
        public string? mineralUsedFor { get; set; }
        public string? tranportMode { get; set; }
        public string? leaseId { get; set; }
        public string? approxTime { get; set; }
        public string? vehicleTypeId { get; set; }
        public string? vehicleNo { get; set; }
        public string? driverMobNo { get; set; }
        public string? driverName { get; set; }
        public string? grossWeight { get; set; }
        public string? additionalComment { get; set; }
        public string? consigneeId { get; set; }
        public string? consigneeName { get; set; }
        public string? consigneeAddress { get; set; }
        public string? consigneeGSTIN { get; set; }
        public string? consigneeDistance { get; set; }
        public string? vehicleID { get; set; }
        public string? tareWeight { get; set; }
        public string? vehMaxCapacity { get; set; }
        public string? frontImage { get; set; }
        public string? rearImage { get; set; }
        public string? usedInNH { get; set; }
        public string? collectionAgainst { get; set; }
        public string? royaltyScheduleId { get; set; }
        public string? stockLocId { get; set; }
        public string? mixtureType { get; set; }
        public string? addressId { get; set; }
    }
}
