// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ITextListObjectImplementation
    {
        PELTELOR.ElreVia.TextList.ITextListObject TextListObject { get; }

        string TextListName { get; }
    }
}
