// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilder5 : PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder4
    {
        void SetImportPluginVersion(System.Version import3510);
    }
}
