// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TextList
{
    public interface ITextListObject
    {
        int Count { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        System.Collections.ArrayList Languages { get; set; }

        PELTELOR.ElreVia.TextList.ITextListRow GetTextListRowAt(int i);

        bool ContainsText(string stText, int nColumnIndex, out int nPos);

        void AddEmptyRow();

        string GetTextFromID(string stId, string stLang);

        void Import(string stData, PELTELOR.ElreVia.TextList.TextListFileType fileType);

        void Dump(object streamWriter);

        void RemoveRow(int iPos);
    }
}
