// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ImagePool
{
    public interface IGlobalImagePoolSearcher
    {
        PELTELOR.ElreVia.Core.Objects.IMetaObjectStub SearchForImagePool(string stFileName, out bool bExists, out string stId);

        void Initialize(int iProjectHandle, System.Guid guidOwningObject, bool arg2);
    }
}
