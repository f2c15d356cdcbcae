// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextList
{
    public interface ITextListObject2 : ITextListObject, IObject
    {
        int Count { get; }

        ITextListRow GetTextListRowAt(int i);

        void AddLanguage(string language);

        bool ContainsText(string stId, int arg1, out int iRow);

        void RemoveRow(int i);

        void InsertRow(ITextListRow row, int nRow);

        void AddEmptyRow();
    }
}
