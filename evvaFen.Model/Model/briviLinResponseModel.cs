/*
 * Batch summary with a status, a message, and processed and saved counts that default to zero.
 */
namespace evvaFen.Model.Model
{
    public class briviLinResponseModel
    {
        public string? Status { get; set; }
        public string? Message { get; set; }
        public int RecordsProcessed { get; set; }
        public int RecordsSaved { get; set; }
    }
}
