// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDataSourceProviderNotifyCreated
    {
        void ObjectCreated(int nProjectHandle, System.Guid guidObject);
    }
}
