// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class FixedChoiceTreeTableViewRenderer
    {
        public FixedChoiceTreeTableViewRenderer(object vs)
        {
        }
        public virtual int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g) { throw new NotImplementedException(); }

        public string ConvertToString(object arg0)
        {
            throw new NotImplementedException();
        }
    }
}
