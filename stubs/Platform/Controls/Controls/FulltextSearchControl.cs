// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class FulltextSearchControl : System.Windows.Forms.Control
    {
        public FulltextSearchControl()
        {
        }
        public string SelectedDisplayName { get; set; }

        public event System.EventHandler ListDoubleClick;

        public event System.EventHandler SelectionChanged;

        public System.Windows.Forms.AnchorStyles Anchor { get; set; }

        public System.Drawing.Rectangle Bounds { get; set; }

        public void Cancel()
        {
            throw new System.NotImplementedException();
        }

        public void SetFulltextSearchString(string findWhat, string[] libraryFilter)
        {
            throw new System.NotImplementedException();
        }

        public void BringToFront()
        {
            throw new System.NotImplementedException();
        }
    }
}
