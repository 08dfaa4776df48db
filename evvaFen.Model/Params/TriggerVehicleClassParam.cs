/*
 * Carries a TID, an access code and a Directional value as strings, all starting empty.
 */
namespace evvaFen.Model.Params
{
    public class TriggerVehicleClassParam
    {
        public string TID { get; set; } = string.Empty;
        public string AccessCode { get; set; } = string.Empty;
        public string Directional { get; set; } = string.Empty;
    }
}
