// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.Core
{
    public interface ITextListObjectImplementation
    {
        ITextListObject TextListObject { get; }

        string TextListName { get; }
    }
}
