// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class NetVarObject
    {
        public PELTELOR.ElreVia.ApplicationObject.INetVarTargetSettings NetVarTargetSettings { get; set; }

        public PELTELOR.ElreVia.GVLObject.INetVarProperties NetVarProperties { get; set; }

        public bool IsSender { get; set; }

        public System.Guid ObjectGuid { get; set; }

        public PELTELOR.ElreVia.Core.IApplication Application { get; set; }
    }
}
