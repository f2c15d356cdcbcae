// Stand-in for the platform's list of device repository sources that can be edited.
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IRepositorySourceCollection2 : IRepositorySourceCollection
    {
        IRepositorySource AddRepositorySource(string stName);

        void RemoveRepositorySource(IRepositorySource src);

        void RemoveRepositorySource(IRepositorySource src, bool bDestroy);

        void MoveRepositorySource(IRepositorySource src, int nIndex);

        void SaveOptions();
    }
}
