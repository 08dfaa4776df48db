/*
 * Result envelope whose constructor presets Success to true, Messages to empty and ErrorCode to
 * "0", so a new instance reports success until a caller changes it.
 */
namespace evvaFen.Model
{
    public class Response
    {
        public Response()
        {
            Success = true;
            Messages = string.Empty;
            ErrorCode = "0";
        }
        public bool Success { get; set; }
        public string? Messages { get; set; }
        public string? ErrorCode { get; set; }
        public object? Data { get; set; }
    } 
}
