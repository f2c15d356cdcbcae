// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TextList
{
    public interface ITextListRow
    {
        string ID { get; set; }

        System.Collections.ArrayList LanguageTexts { get; set; }

        string Default { get; set; }

        int Count { get; }
    }
}
