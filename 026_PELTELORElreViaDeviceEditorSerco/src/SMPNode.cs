
namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class SMPNode
    {
        public SMPConnection Connection { get; set; }
    }
}
