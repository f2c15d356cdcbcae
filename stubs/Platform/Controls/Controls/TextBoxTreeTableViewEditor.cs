// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class TextBoxTreeTableViewEditor
    {
        public static PELTELOR.ElreVia.Controls.Controls.ITreeTableViewEditor TextBox { get; set; }
        public virtual object AcceptEdit(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, System.Windows.Forms.Control control) { throw new System.NotImplementedException(); }

        public virtual System.Windows.Forms.Control BeginEdit(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete) { throw new System.NotImplementedException(); }

        protected virtual object ConvertFromString(string stText, System.Type type) { throw new System.NotImplementedException(); }

        protected virtual string ConvertToString(object value) { throw new System.NotImplementedException(); }
    }
}
