/*
 * Reply to a rawanna confirmation: an integer Status and a message at the top, plus an optional
 * ConfirmRawannaDetail whose status, counts, amounts, dates and balance all arrive as nullable
 * strings.
 */
namespace evvaFen.Model.Model
{
    public class ConfirmRawannaResponseModel
    {
        public int Status { get; set; }
        public string? MessageDiscription { get; set; }
        public ConfirmRawannaDetail? confirmRawannaDetail { get; set; }
    }
    public class ConfirmRawannaDetail 
    {
        public string? status { get; set; }
        public string? briviLinNo { get; set; }
        public string? Royaltyamount { get; set; }
        public string? rawannaCount { get; set; }
        public string? rawannaDate { get; set; }
        public string? availBal { get; set; }
    }
}
