// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class AutoCompleteComboBox : System.Windows.Forms.Control
    {
        public AutoCompleteComboBox()
        {
        }
        public bool Focused { get; set; }

        public string Text { get; set; }

        public event System.EventHandler SelectionChangeCommitted;

        public event System.EventHandler CancelEdit;

        public event System.EventHandler AcceptEdit;

        public string Name { get; set; }
    }
}
