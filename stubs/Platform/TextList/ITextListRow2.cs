// Stand-in for the platform (declared from what its callers use).
using System.Collections;

namespace PELTELOR.ElreVia.TextList
{
    public interface ITextListRow2 : ITextListRow
    {
        ArrayList LanguageTexts { get; set; }

        ITextListObject2 OwningTextList { get; set; }

        string Default { get; set; }

        string ID { get; set; }
    }
}
