// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditor
{
    public class ValidationResult
    {
        public string message { get; set; }

        public long position { get; set; }

        public System.Guid objectGuid { get; set; }
    }
}
