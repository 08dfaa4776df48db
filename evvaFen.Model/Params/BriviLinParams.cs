/*
 * Request shapes for a briviLin submission. briviLinParam wraps a Data list of briviLinDataParam
 * records, each holding credentials, mineral and lease, vehicle, driver, weight, consignee, image,
 * Rfid and Weighbridgeno fields. Every field is a nullable string, weights and mobile numbers
 * included.
 */
using System.Collections.Generic;

namespace evvaFen.Model.Params
{
    public class briviLinParam
    {
        /// <summary>
        /// The list is not initialized, so Data stays null until it is assigned, and a payload
        /// without a Data key leaves it null.
        /// </summary>
        public List<briviLinDataParam> Data { get; set; }
    }
    public class briviLinDataParam
    {
        public string? SsoId { get; set; }
        /// <summary>
        /// Credentials travel inside each record, so a list of three entries carries three SsoId
        /// and Password pairs.
        /// </summary>
        public string? Password { get; set; }
        public string? MineralId { get; set; }
        public string? MineralUsedFor { get; set; }
        public string? TranportMode { get; set; }
        public string? LeaseId { get; set; }
        public string? ApproxTime { get; set; }
        public string? VehicleTypeId { get; set; }
        public string? VehicleNo { get; set; }
        public string? DriverMobNo { get; set; }
        public string? DriverName { get; set; }
        public string? GrossWeight { get; set; }
        public string? AdditionalComment { get; set; }
        public string? Remarks { get; set; }
        public string? ConsigneeId { get; set; }
        public string? ConsigneeName { get; set; }
        public string? ConsigneeAddress { get; set; }
        public string? ConsigneeGSTIN { get; set; }
        public string? ConsigneeDistance { get; set; }
        public string? VehicleID { get; set; }
        public string? TareWeight { get; set; }
        public string? VehMaxCapacity { get; set; }
        public string? FrontImage { get; set; }
        public string? RearImage { get; set; }
        public string? UsedInNH { get; set; }
        public string? CollectionAgainst { get; set; }
        public string? RoyaltyScheduleId { get; set; }
        public string? StockLocId { get; set; }
        public string? MixtureType { get; set; }
        public string? AddressId { get; set; }
        public string? Rfid { get; set; }
        public string? Weighbridgeno { get; set; }
    }
}
