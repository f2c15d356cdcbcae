/*
 * Two renderers that draw every cell in bold by overriding GetFontStyle without looking at the
 * node or column. Each exposes a shared static BOLD instance created without path ellipses, and
 * SRDOCRCNodeModel uses these instances for its label and validation columns.
 */
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    public class BoldIconLabelTreetableViewRenderer : IconLabelTreeTableViewRenderer
    {
        public BoldIconLabelTreetableViewRenderer(bool bPathEllipses)
            : base(bPathEllipses)
        {
        }
        protected override System.Drawing.FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            return FontStyle.Bold;
        }
        /// <summary>
        /// One instance is shared by every column that uses it.
        /// </summary>
        static public BoldIconLabelTreetableViewRenderer BOLD = new BoldIconLabelTreetableViewRenderer(false);
    }
    public class BoldLabelTreetableViewRenderer : LabelTreeTableViewRenderer
    {
        public BoldLabelTreetableViewRenderer(bool bPathEllipses)
            : base(bPathEllipses)
        {
        }
        protected override System.Drawing.FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            return FontStyle.Bold;
        }
        static public BoldLabelTreetableViewRenderer BOLD = new BoldLabelTreetableViewRenderer(false);
    }
}
