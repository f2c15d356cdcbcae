// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.STObject
{
    public interface ISTImplementationObject : IImplementationObject, IEmbeddedObject
    {
        ITextDocument TextDocument { get; }
        string GetPositionText(long nObjId);
        string GetImplementationSnippet();
    }
}
