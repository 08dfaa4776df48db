/*
 * XmlSerializer target for a VehicleDetails root element. It maps rc_-prefixed registration fields
 * such as owner, addresses, chassis, engine, maker and status onto readable property names. Every
 * value is read as a string, weights and capacity included, and an element absent from the XML
 * leaves its property null.
 */
using System.Xml.Serialization;

namespace evvaFen.Model.Model
{
    [XmlRoot("VehicleDetails")]
    public class VahaanVehicleDetailsModel
    {
        /// <summary>
        /// The attribute name must match the incoming tag letter for letter, as stautsMessage;
        /// changing its spelling stops StatusMessage from being filled.
        /// </summary>
        [XmlElement("stautsMessage")]
        public string StatusMessage { get; set; }

        [XmlElement("rc_regn_no")]
        public string RegNo { get; set; }

        [XmlElement("rc_owner_name")]
        public string OwnerName { get; set; }

        [XmlElement("rc_f_name")]
        public string FatherName { get; set; }

        [XmlElement("rc_present_address")]
        public string PresentAddress { get; set; }

        [XmlElement("rc_permanent_address")]
        public string PermanentAddress { get; set; }

        [XmlElement("rc_vh_class_desc")]
        public string VehicleClass { get; set; }

        [XmlElement("rc_chasi_no")]
        public string ChassisNo { get; set; }

        [XmlElement("rc_eng_no")]
        public string EngineNo { get; set; }

        [XmlElement("rc_maker_desc")]
        public string MakerDesc { get; set; }

        [XmlElement("rc_maker_model")]
        public string MakerModel { get; set; }

        [XmlElement("rc_body_type_desc")]
        public string BodyType { get; set; }

        /// <summary>
        /// Weights stay text, so a value of 12000 arrives as the string "12000" and must be parsed
        /// before arithmetic.
        /// </summary>
        [XmlElement("rc_unld_wt")]
        public string UnloadedWeight { get; set; }

        [XmlElement("rc_gvw")]
        public string GrossVehicleWeight { get; set; }

        [XmlElement("rc_cubic_cap")]
        public string CubicCapacity { get; set; }

        [XmlElement("rc_registered_at")]
        public string RegisteredAt { get; set; }

        [XmlElement("rc_status_as_on")]
        public string StatusAsOn { get; set; }

        [XmlElement("rc_status")]
        public string RcStatus { get; set; }
    }
}
