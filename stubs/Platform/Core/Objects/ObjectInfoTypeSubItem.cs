// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectInfoTypeSubItem
    {
        public PELTELOR.ElreVia.DeviceObject.IInfo Info { get; set; }

        public string Name { get; set; }
    }
}
