/*
 * Rawanna status reply with an integer Status and a message. Its optional detail carries only
 * status, briviLinNo and Royaltyamount, the first three fields of ConfirmRawannaDetail.
 */
namespace evvaFen.Model.Model
{
    public class RawannaConfirmResponseModel
    {
        public int Status { get; set; }
        public string? MessageDiscription { get; set; }
        public RawannaStatusDetail? rawannaStatusDetail { get; set; }
    }
    public class RawannaStatusDetail 
    {
        public string? status { get; set; }
        public string? briviLinNo { get; set; }
        public string? Royaltyamount { get; set; }
    }
}
