using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    internal class MyLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
		/// <summary>
		/// LabelTreeTableViewRenderer for which strings are drawn normally, i.e. not reversed and not exchanging
		/// path component separators with ellipses if the whole path is too wide. 
		/// </summary>
        private static ITreeTableViewRenderer s_normalString = new MyLabelTreeTableViewRenderer(false);
		/// <summary>
		/// LabelTreeTableViewRenderer for which strings are drawn normally, i.e. not reversed and not exchanging
		/// path component separators with ellipses if the whole path is too wide. 
		/// </summary>
        public static ITreeTableViewRenderer NormalString
        {
            get
            {
                return s_normalString;
            }
        }
        public MyLabelTreeTableViewRenderer(bool bPathEllipses)
            : base(bPathEllipses)
        { 
        }

        /// <summary>
        /// Column checks run before the read-only check, so the jump-line cell is dimmed whenever
        /// jumping is off, even on rows that are not read-only.
        /// </summary>
        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            SDONode itemNode = node.View.GetModelNode(node) as SDONode;

            if (null != itemNode && null != itemNode.ItemData)
            {
                // COLUMN_JUMPLINE is -1 when that column was not added, so this branch can never
                // match a real column index.
                if (nColumnIndex == (node.View.Model as RemoteDeviceSDOConfigModel).COLUMN_JUMPLINE)
                {
                    if (itemNode.ItemData.bJumpLineWhenError)
                    {
                        // A new brush is returned on each call and is never disposed here.
                        return new SolidBrush(ControlPaint.DarkDark(node.View.ForeColor));
                    }
                    else
                    {
                        return new SolidBrush(ControlPaint.LightLight(node.View.ForeColor));
                    }
                }
                else if (itemNode.ReadOnly || itemNode.ItemData.bReadOnly)
                {
                    return new SolidBrush(ControlPaint.LightLight(node.View.ForeColor));
                }
            }
            
            return base.GetForeColorBrush(node, nColumnIndex);
        }
    }
}
