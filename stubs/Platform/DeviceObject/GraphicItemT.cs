// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public class GraphicItemT
    {
        public string ID { get; set; }

        public string GraphicFile { get; set; }
    }
}
