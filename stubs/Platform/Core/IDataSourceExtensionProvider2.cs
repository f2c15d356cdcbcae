// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDataSourceExtensionProvider2 : PELTELOR.ElreVia.Core.Objects.IDataSourceExtensionProvider
    {
        void Initialize(int iProjectHandle);
    }
}
