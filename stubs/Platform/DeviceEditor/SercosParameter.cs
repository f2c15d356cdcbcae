// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditor
{
    public class SercosParameter
    {
        public bool IsSection { get; set; }
    }
}
