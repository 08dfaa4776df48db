/*
 * Holds a detection reply: the best_match entry, which may be null, plus processing time, a
 * timestamp and a JsonString field. The snake_case property names carry no attributes, so JSON
 * keys bind by these exact names.
 */
namespace evvaFen.Model.Model
{
    public class AnprDetectResponseModel
    {
        public BestMatch? best_match { get; set; }
        public double processing_time_s { get; set; }
        public string timestamp { get; set; } = string.Empty;
        public string JsonString { get; set; } = string.Empty;
    }
    public class BestMatch
    {
        public double confidence { get; set; }
        public string image_base64 { get; set; } = string.Empty;
        public string match_score { get; set; } = string.Empty;
        public string rfid { get; set; } = string.Empty;
        public string vehicle_ocr_value { get; set; } = string.Empty;
        public string image_path { get; set; } = string.Empty;
    }
}
