/*
 * Vehicle validation input in which every field is a string starting as null. This includes
 * C_Weight and the IsOcrMatch, IsVehicleUpdated and AnprStatus flags, so consumers compare or
 * parse text rather than reading numbers or booleans.
 */
using System.ComponentModel.DataAnnotations;

namespace evvaFen.Model.Params
{
    public class VehicleValidParam
    {
        public string RFID { get; set; }
        public string VehicleNo { get; set; }
        public string Device_Mac { get; set; }
        public string AccessCode { get; set; }
        public string C_Weight { get; set; }
        public string TripType { get; set; }
        public string IsOcrMatch { get; set; }
        public string OcrImage { get; set; }
        public string IsVehicleUpdated { get; set; }
        public string UpdatedVehicleByWB { get; set; }      
        public string AnprStatus { get; set; }  
        public string Directional { get; set; }  
        public string version { get; set; }  
    }
}
