// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceExportableExtraData
    {
        string[] Names { get; }

        string this[string name] { get; set; }

        void SetDeviceBinding(PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject);
    }
}
