// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TextList
{
    public interface ITextListObject2 : PELTELOR.ElreVia.TextList.ITextListObject, PELTELOR.ElreVia.Core.Objects.IObject
    {
        int Count { get; }

        PELTELOR.ElreVia.TextList.ITextListRow GetTextListRowAt(int i);

        void AddLanguage(string language);

        bool ContainsText(string stId, int arg1, out int iRow);

        void RemoveRow(int i);

        void InsertRow(PELTELOR.ElreVia.TextList.ITextListRow row, int nRow);

        void AddEmptyRow();
    }
}
