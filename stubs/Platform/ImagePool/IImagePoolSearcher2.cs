// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ImagePool
{
    public interface IImagePoolSearcher2 : PELTELOR.ElreVia.ImagePool.IImagePoolSearcher
    {
        bool LookInLibraries { get; set; }

        bool LookInGlobalImagePool { get; set; }

        PELTELOR.ElreVia.Core.Objects.IMetaObjectStub[] GetImagePoolStubsInSearchOrder();

        void Initialize(int nProjectHandle, System.Guid gdObject, bool arg2);
    }
}
