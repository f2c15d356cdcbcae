// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilder6 : PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder5
    {
        void SetExternalConverterMissing();

        void SetExternalConverterPluginVersion(System.Version sDDMLExternalImportVersion);
    }
}
