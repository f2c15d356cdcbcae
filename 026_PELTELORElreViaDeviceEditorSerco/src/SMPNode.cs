
namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class SMPNode
    {
        public IConnection Connection { get; set; }
    }
}
