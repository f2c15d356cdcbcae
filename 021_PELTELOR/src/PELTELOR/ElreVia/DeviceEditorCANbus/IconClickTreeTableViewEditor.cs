/*
 * Cell editor that finishes at once: BeginEdit hands back an invisible zero-size text box carrying
 * the cell value in its Tag and flags the edit as complete, and AcceptEdit always returns true.
 * The suggestion column of WrongCobIdSelectModel uses it, and that row's SetValue ignores the
 * value and applies the stored suggestion.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    
    internal class IconClickTreeTableViewEditor : ITreeTableViewEditor
    {
        /// <summary>
        /// The default icon click editor.
        /// </summary>
        public static ITreeTableViewEditor Icon
        {
            get
            {
                return s_icon;
            }
        }
        private static ITreeTableViewEditor s_icon = new IconClickTreeTableViewEditor();

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            TextBox box = new TextBox();
            box.Bounds = Rectangle.Empty;
            box.Tag = node.CellValues [nColumnIndex];
            bEditComplete = true;
            return box;
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            return true;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }
    }

}
