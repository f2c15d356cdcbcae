// Stand-in for the platform (declared from what its callers use).
using System.Collections;

namespace PELTELOR.ElreVia.TextList
{
    public interface ITextListRow2 : ITextListRow
    {

        ITextListObject2 OwningTextList { get; set; }
    }
}
