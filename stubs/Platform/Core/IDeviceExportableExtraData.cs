// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceExportableExtraData
    {
        string[] Names { get; }

        string this[string name] { get; set; }

        void SetDeviceBinding(IMetaObject metaObject);
    }
}
