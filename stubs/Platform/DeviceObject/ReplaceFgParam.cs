// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public class ReplaceFgParam
    {
        public ReplaceFgParam()
        {
        }
        public ushort uiParam { get; set; }

        public uint uiEidn { get; set; }
    }
}
