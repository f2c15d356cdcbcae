
namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI
{
    public class SIIICfg
    {
        public SIIICfg()
        {
        }
        public SIIIcfg_VersionType SIIIcfg_Version { get; set; }

        public object master { get; set; }

        public object engTool { get; set; }
    }
}
