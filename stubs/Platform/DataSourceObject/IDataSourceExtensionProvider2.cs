// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DataSourceObject
{
    public interface IDataSourceExtensionProvider2 : IDataSourceExtensionProvider
    {
        void Initialize(int iProjectHandle);
    }
}
