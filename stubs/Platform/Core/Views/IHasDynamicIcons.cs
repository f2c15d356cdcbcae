// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
    public interface IHasDynamicIcons
    {
        System.Drawing.Icon GetSmallIcon(IMetaObjectStub mos);
    }
}
