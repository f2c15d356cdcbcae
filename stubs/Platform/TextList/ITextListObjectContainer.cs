// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TextList
{
    public interface ITextListObjectContainer
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.ITextListObjectImplementation> TextListObjectImplementations { get; }
    }
}
