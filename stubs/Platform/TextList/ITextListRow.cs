// Stand-in for the platform (declared from what its callers use).
using System.Collections;

namespace PELTELOR.ElreVia.TextList
{
    public interface ITextListRow
    {
        string ID { get; set; }

        ArrayList LanguageTexts { get; set; }

        string Default { get; set; }

        int Count { get; }
    }
}
