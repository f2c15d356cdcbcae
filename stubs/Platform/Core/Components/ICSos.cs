// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface ICSos
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.DeviceEditorSercos3.ExternalConverter.CSosTypeProfile> Profile { get; }

        PELTELOR.ElreVia.Core.Components.IConfigurationData ConfigurationData { get; }
    }
}
