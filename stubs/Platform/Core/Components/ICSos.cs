// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditorSercos3.ExternalConverter;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface ICSos
    {
        IEnumerable<CSosTypeProfile> Profile { get; }

        IConfigurationData ConfigurationData { get; }
    }
}
