// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextDocument
{
    public interface ITextDocument
    {
        int LineCount { get; }

        int Length { get; }

        string Text { get; set; }

        long GetLineId(int i);

        string GetLineText(int i);

        string GetText(int nOffset, int nLength);

        int GetLineStartOffset(int nLine);

        int FindLineByOffset(int nOffset);

        int FindLineById(long position);

        void Insert(int nRealOffset, string stReplacement);

        void Remove(int nRealOffset, int nLength);

        int GetLineLength(int nLineIndex);

        void SetUniqueIdGenerator(IUniqueIdGenerator uniqueIdGenerator);

        int GetLineEndOffset(int line);
    }
}
