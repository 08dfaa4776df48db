/*
 * Minimal entity in which ID defaults to 0 and Names to null.
 */
namespace evvaFen.Model
{
    public class TestEntityModel
    {
        public int ID { get; set; }
        public string Names { get; set; }
        
    }
}
