// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class GuidAndVersion
    {
        public GuidAndVersion(Guid bl_guid, Version bl_version)
        {
        }
        public Version VERSION { get; set; }

        public Guid GUID { get; set; }
    }
}
