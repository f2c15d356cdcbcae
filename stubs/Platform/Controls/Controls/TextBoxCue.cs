// Stand-in for the platform's text box with a cue (a hint shown while it is empty): a text box that
// keeps its cue text (the hint itself is not drawn).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class TextBoxCue : TextBox
    {
        public bool ShowEvenIfFocused { get; set; }

        public string CueText { get; set; }
    }
}
