// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.IECTextEditor
{
    public interface ISingleLineIECTextEditor7 : ISingleLineIECTextEditor6
    {
        Control Control { get; }

        string Text { get; set; }

        string CueText { get; set; }

        bool AcceptsEscape { get; set; }

        bool AcceptsEnter { get; set; }

        bool AcceptsTab { get; set; }

        bool CueEvenIfFocused { get; set; }

        void Select(int intPositionOffset, int intSelectionLength);
    }
}
