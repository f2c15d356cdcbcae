// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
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
