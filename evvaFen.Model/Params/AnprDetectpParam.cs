/*
 * Detection request pairing a vehicle_number with an rfid, both starting as empty strings.
 */
namespace evvaFen.Model.Params
{
    public class AnprDetectpParam
    {
        public string vehicle_number { get; set; } = string.Empty;
        public string rfid { get; set; } = string.Empty;
    }
}
