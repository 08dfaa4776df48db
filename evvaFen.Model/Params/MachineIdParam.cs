/*
 * Request carrying a machine identifier and a version string, both starting empty.
 */
namespace evvaFen.Model.Params
{
    public class MachineIdParam
    {
        public string MachineId { get; set; } = string.Empty;
        public string version { get; set; } = string.Empty;
    }
}
