// Stand-in for the platform's text box with a cue: a text box that shows its cue text as its tool
// tip (the platform draws it inside the empty box).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class TextBoxCue : TextBox
    {
        readonly ToolTip _toolTip = new ToolTip();
        string _stCueText;

        public bool ShowEvenIfFocused { get; set; }

        public string CueText
        {
            get { return _stCueText; }
            set
            {
                _stCueText = value;
                _toolTip.SetToolTip(this, value);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
