// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilder5 : IBuilder4
    {
        void SetImportPluginVersion(Version version);
    }
}
