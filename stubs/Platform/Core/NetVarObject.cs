// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.GVLObject;

namespace PELTELOR.ElreVia.Core
{
    public class NetVarObject
    {
        public INetVarTargetSettings NetVarTargetSettings { get; set; }

        public INetVarProperties NetVarProperties { get; set; }

        public bool IsSender { get; set; }

        public Guid ObjectGuid { get; set; }

        public IApplication Application { get; set; }
    }
}
