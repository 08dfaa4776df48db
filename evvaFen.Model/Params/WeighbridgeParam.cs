/*
 * Carries one weighbridge number, starting as an empty string.
 */
namespace evvaFen.Model.Params
{
    public class WeighbridgeParam
    {
        public string WeighbridgeNo { get; set; } = string.Empty;
    }
}
