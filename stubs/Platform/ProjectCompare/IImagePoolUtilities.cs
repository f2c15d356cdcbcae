// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IImagePoolUtilities
    {
        void SetImageInImagePoolItem(PELTELOR.ElreVia.ImagePool.IImagePoolItem imagePoolItem, int nRequestingProjHandle, System.Guid gdrequestingObj);
    }
}
