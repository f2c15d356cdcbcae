// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.STObject
{
    public interface ISTImplementationObject : PELTELOR.ElreVia.ImplementationObject.IImplementationObject, PELTELOR.ElreVia.Core.Objects.IEmbeddedObject
    {
        PELTELOR.ElreVia.TextDocument.ITextDocument TextDocument { get; }
        string GetPositionText(long nObjId);
        string GetImplementationSnippet();
    }
}
