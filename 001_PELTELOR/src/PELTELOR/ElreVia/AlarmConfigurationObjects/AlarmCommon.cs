using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Text edits that the alarm objects share: a replacement at an offset of a field and the rename
    /// of an identifier that a cross reference points at.
    /// </summary>
    internal static class AlarmCommon
    {
        /// <summary>
        /// Replaces nLength characters at the offset by the replacement; offsets and lengths beyond
        /// the text are cut to it.
        /// </summary>
        public static void Replace(ref string stText, short nPositionOffset, int nLength, string stReplacement)
        {
            string st = stText ?? string.Empty;
            int nStart = System.Math.Max(0, System.Math.Min(nPositionOffset, st.Length));
            int nCount = System.Math.Max(0, System.Math.Min(nLength, st.Length - nStart));
            stText = st.Remove(nStart, nCount).Insert(nStart, stReplacement ?? string.Empty);
        }

        /// <summary>
        /// The text with the old name at the offset of the reference replaced by the new name; the
        /// text stays as it is where the old name is not found there.
        /// </summary>
        public static string Replace(string stText, IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            if (string.IsNullOrEmpty(stText) || renameOperation == null || node == null || string.IsNullOrEmpty(renameOperation.OldName))
                return stText;
            int nOffset = node.PositionOffset;
            if (nOffset < 0 || nOffset + renameOperation.OldName.Length > stText.Length
                || string.Compare(stText, nOffset, renameOperation.OldName, 0, renameOperation.OldName.Length, System.StringComparison.OrdinalIgnoreCase) != 0)
                return stText;
            return stText.Remove(nOffset, renameOperation.OldName.Length).Insert(nOffset, renameOperation.NewName);
        }
    }
}
