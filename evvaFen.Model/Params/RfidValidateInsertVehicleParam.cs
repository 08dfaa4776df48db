/*
 * Carries an Action selector, RFIDS text and a vehicle number, all starting empty.
 */
namespace evvaFen.Model.Params
{

    public class RfidValidateInsertVehicleParam
    {
        public string Action { get; set; } = string.Empty;
        public string RFIDS { get; set; } = string.Empty;
        public string VehicleNo { get; set; } = string.Empty;
    }
}
