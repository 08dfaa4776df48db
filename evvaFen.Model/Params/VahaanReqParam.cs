/*
 * Lookup request with a registration number and a clientId, both starting empty.
 */
namespace evvaFen.Model.Params
{
    public class VahaanReqParam
    {
        public string RegNo { get; set; } = string.Empty;
        public string clientId { get; set; } = string.Empty;
    }
}
