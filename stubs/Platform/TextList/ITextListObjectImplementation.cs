// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TextList
{
    public interface ITextListObjectImplementation
    {
        ITextListObject TextListObject { get; }

        string TextListName { get; }
    }
}
