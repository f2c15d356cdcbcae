// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.ImagePool;

namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IImagePoolUtilities
    {
        void SetImageInImagePoolItem(IImagePoolItem imagePoolItem, int nRequestingProjHandle, Guid gdrequestingObj);
    }
}
