// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilder6 : IBuilder5
    {
        void SetExternalConverterMissing();

        void SetExternalConverterPluginVersion(Version version);
    }
}
