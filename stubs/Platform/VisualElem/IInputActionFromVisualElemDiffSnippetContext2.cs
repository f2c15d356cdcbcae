// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IInputActionFromVisualElemDiffSnippetContext2 : IInputActionFromVisualElemDiffSnippetContext
    {
        int ParentElementId { get; }
    }
}
