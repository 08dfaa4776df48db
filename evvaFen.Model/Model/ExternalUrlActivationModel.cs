/*
 * Settings for one external endpoint: its purpose, base address, API key and an integer IsActive
 * flag, with the strings starting empty.
 */
namespace evvaFen.Model.Model
{
    public class ExternalUrlActivationModel
    {
        public string UrlFor { get; set; } = string.Empty;
        public int IsActive { get; set; }
        public string BaseUrl { get; set; } = string.Empty;
        public string ApiKey { get; set; } = string.Empty;
    }
}
