/*
 * Draws a tree-table cell for a user-group setting as one of two localized texts: the default text
 * when the cell's ArrayList is empty, and the limited-rights text when it has entries. The
 * background, text brush and string format come from the base renderer, and drawing stays inside
 * the cell bounds without the open button.
 */
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using System.Collections;

namespace PELTELOR.ElreVia.PropertyView
{
    /// <summary>
    /// Custom rendere for custom field user groups
    /// </summary>
    public class UserManagementRenderer : LabelTreeTableViewRenderer
   {
	    /// <summary>
        /// creates a new <see cref="UserManagementRenderer"/>.
        /// </summary>
        public UserManagementRenderer() : base(false)
        { 
        }
        /// <summary>
        /// <see cref="ITreeTableViewRenderer.DrawCell"/>.
        /// </summary>
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new System.ArgumentNullException("node");
            if (g == null)
                throw new System.ArgumentNullException("g");
            if (node.View == null)
                throw new System.ArgumentException("The node is not associated with a view.");
            
            // The cell value must be an ArrayList or the cast throws; only its count matters, not
            // its contents.
            ArrayList values =  (ArrayList)node.CellValues[nColumnIndex];
            string value = Strings.UserMgmt_Default;
            if (values.Count > 0)
                value = Strings.UserMgmt_IsSet_LimitedRights;

            
           
            

            // Takes the text alignment for this column from the base renderer.
            StringFormat leftFormat = GetStringFormat(node.View, nColumnIndex);
            // calculate the boundaries
            Rectangle rectCell = node.GetBounds(nColumnIndex, CellBoundsPortion.ExcludeOpenButton);

            using (Brush backColorBrush = GetBackColorBrush(node, nColumnIndex))
            {
                using (Brush foreColorBrush = GetForeColorBrush(node, nColumnIndex))
                {
                    using (new Font(((Control)node.View).Font, GetFontStyle(node, nColumnIndex)))
                    {
                        
                        
                        // The background is filled first so the text is drawn over it.
                        g.FillRectangle(backColorBrush, rectCell);
                        
                        g.DrawString(value, ((Control)node.View).Font, foreColorBrush, rectCell, leftFormat);
                    }
                }
            }
        }
    }
}
