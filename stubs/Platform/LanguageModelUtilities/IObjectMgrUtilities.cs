// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IObjectMgrUtilities
    {
        System.Collections.Generic.List<PELTELOR.ElreVia.Core.Objects.IMetaObjectStub> GetAllMetaObjectStubs(int handle, System.Type arg1, System.Guid oid);
    }
}
