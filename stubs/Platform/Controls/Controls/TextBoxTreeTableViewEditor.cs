// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class TextBoxTreeTableViewEditor
    {
        public static ITreeTableViewEditor TextBox { get; set; }
        public virtual object AcceptEdit(TreeTableViewNode node, Control control) { throw new NotImplementedException(); }

        public virtual Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete) { throw new NotImplementedException(); }

        protected virtual object ConvertFromString(string stText, Type type) { throw new NotImplementedException(); }

        protected virtual string ConvertToString(object value) { throw new NotImplementedException(); }
    }
}
