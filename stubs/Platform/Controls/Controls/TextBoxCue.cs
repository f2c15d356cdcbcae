// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class TextBoxCue : System.Windows.Forms.Control
    {
        public TextBoxCue()
        {
        }
        public bool ShowEvenIfFocused { get; set; }

        public string Name { get; set; }

        public string CueText { get; set; }

        public System.Drawing.Rectangle Bounds { get; set; }

        public string Text { get; set; }

        public bool Visible { get; set; }

        public event System.EventHandler LostFocus;

        public event System.EventHandler TextChanged;

        public bool Enabled { get; set; }
    }
}
