// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IHiddenObjectAdorner
    {
        bool ShouldBeHidden(IMetaObjectStub moStub);
        bool ShouldBeHidden(int projectHandle, System.Guid objectGuid);
    }
}
