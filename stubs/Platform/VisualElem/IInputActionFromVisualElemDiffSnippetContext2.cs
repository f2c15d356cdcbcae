// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IInputActionFromVisualElemDiffSnippetContext2 : PELTELOR.ElreVia.Core.Objects.IInputActionFromVisualElemDiffSnippetContext
    {
        int ParentElementId { get; }
    }
}
