// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TextList
{
    public interface ITextListRow2 : PELTELOR.ElreVia.TextList.ITextListRow
    {
        System.Collections.ArrayList LanguageTexts { get; set; }

        PELTELOR.ElreVia.TextList.ITextListObject2 OwningTextList { get; set; }

        string Default { get; set; }

        string ID { get; set; }
    }
}
