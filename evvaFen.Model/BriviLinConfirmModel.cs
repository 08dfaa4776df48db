/*
 * Flat, nullable record of one briviLin confirmation: rawanna number, consignee, mineral and
 * lease, approximate and exact amounts, transport and vehicle details, weights, several timestamps
 * and status flags. Each name prefix matches its CLR type: Int on ints, Vch on strings, Dec on
 * decimals, Dtm on DateTime and Bit on bools.
 */
using System;

namespace evvaFen.Model
{
    public class BriviLinConfirmModel
    {
        /// <summary>
        /// IntId is the only non-nullable property, so an unset instance reads 0 here while every
        /// other property reads null.
        /// </summary>
        public int IntId { get; set; }
        public int? IntSerialNo { get; set; }
        public string? VchRawannaNo { get; set; }
        public bool? BitConfirmStatus { get; set; }
        public string? VchConsigneeName { get; set; }
        public string? VchConsigneeAddress { get; set; }
        public DateTime? DtmUnTime { get; set; }
        public string? VchMineralName { get; set; }
        public string? VchLocation { get; set; }
        public string? VchLeaseNo { get; set; }
        public int? IntLeaseId { get; set; }
        public string? VchNameOfLessee { get; set; }
        /// <summary>
        /// The four Approx amounts and DecApproxTotalAmt are separate nullable values; nothing in
        /// this type computes the total from the others.
        /// </summary>
        public decimal? DecApproxRoyalty { get; set; }
        public decimal? DecApproxDMFT { get; set; }
        public decimal? DecApproxNEMT { get; set; }
        public decimal? DecApproxRSMET { get; set; }
        public decimal? DecApproxTotalAmt { get; set; }
        public decimal? DecExactRoyalty { get; set; }
        public string? VchRoyaltySecureRate { get; set; }
        public string? VchTransportMode { get; set; }
        public string? VchCollectionThrough { get; set; }
        public string? VchVehicleName { get; set; }
        public string? VchVehicleNo { get; set; }
        public decimal? DecApproxWeight { get; set; }
        public decimal? DecVehicleWeightT { get; set; }
        public decimal? DecNetWeightT { get; set; }
        public string? VchDriverName { get; set; }
        public string? VchDriverMBNo { get; set; }
        public DateTime? DtmApproxTime { get; set; }
        public DateTime? DtmCTime { get; set; }
        public DateTime? DtmExpiresOn { get; set; }
        public DateTime? DtmGeneratedOn { get; set; }
        public DateTime? DtmConfirmOn { get; set; }
        public string? VchApproximateDistance { get; set; }
        public string? VchWeighbridge { get; set; }
        public bool? BitDeleted { get; set; }
        public bool? BitPrinted { get; set; }
        public bool? BitSynced { get; set; }
        public DateTime? DtmCreatedOn { get; set; }
        public string? VchConfirmAt { get; set; }
        public string? VchConfirmBy { get; set; }
        public string? VchValidationMsg { get; set; }
        /// <summary>
        /// Held as int? here, while RawannaDetailsModel keeps IsTp as a string, so moving a value
        /// between the two needs a conversion.
        /// </summary>
        public int? IntIsTP { get; set; }
    }
}
