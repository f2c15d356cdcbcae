// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class GenericCellTreeTableViewRenderer
    {
        public static object Generic { get; set; }
        protected virtual Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex) { throw new NotImplementedException(); }
    }
}
