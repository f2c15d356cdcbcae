// Stand-in for the platform (declared from what its callers use).
using System.Collections;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextList
{
    public interface ITextListObject : IObject
    {
        int Count { get; }

        IMetaObject MetaObject { get; }

        ArrayList Languages { get; set; }

        ITextListRow GetTextListRowAt(int i);

        bool ContainsText(string stText, int nColumnIndex, out int nPos);

        void AddEmptyRow();

        string GetTextFromID(string stId, string stLang);

        void Import(string stData, TextListFileType fileType);

        void Dump(System.Xml.XmlWriter writer);

        void Dump(System.IO.TextWriter textwriter);

        void RemoveRow(int iPos);
    }
}
