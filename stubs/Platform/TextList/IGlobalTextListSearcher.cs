// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TextList
{
    public interface IGlobalTextListSearcher
    {
        PELTELOR.ElreVia.Core.Objects.IMetaObjectStub SearchForTextList(string stGroupName, out bool bWasComposite, out string stGroupIndex);

        void Initialize(int iProjectHandle, System.Guid objectGuid, bool bApplicationGuid);
    }
}
