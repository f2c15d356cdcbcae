/*
 * Edits a color-and-font cell through a modal TargetFontDialog opened from BeginEdit, built from
 * the target fonts and colors given to the constructor. The cell value must be a ColorFontView and
 * preloads the dialog. On OK, the dialog's pixel-based result is written directly to the model
 * node. BeginEdit always returns null, so AcceptEdit has nothing to accept and returns null.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualObject;
using System.Windows.Forms.Design;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.PropertyView
{
   public class TargetFontTreeTableViewEditor:ITreeTableViewEditor
   {
      private IVisualTargetFonts _fonts;
      private Color[] _colors;
      
      public TargetFontTreeTableViewEditor(IVisualTargetFonts fonts, Color[] colors)
      {
         _fonts = fonts;
         _colors = colors;
      }

      #region PropertyViewEditor Members

      public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
      {
         if (node == null)
            throw new ArgumentNullException("node");

         if (node.View == null)
            throw new ArgumentException("The node is not associated with a view.");

         TargetFontDialog dialog = new TargetFontDialog(_fonts,_colors);

         NodeIndexCellData data = new NodeIndexCellData(node, nColumnIndex);
         
         if (data != null)
         {
            TreeTableView view;
            ITreeTableNode modelNode;

            if ((view = data.Node.View) == null)
               throw new ArgumentException("The node is not associated with a view.");
                                 
            if ((modelNode = view.GetModelNode(data.Node)) == null)
               throw new ArgumentException("The node is not associated to a model node.");


            // The cell value must be a ColorFontView; any other type throws InvalidCastException
            // here.
            dialog.ColorFontView = (ColorFontView)data.Node.CellValues[data.ColumnIndex];

            // The cell's edit state is closed before the modal dialog opens, because the new value
            // goes through modelNode.SetValue rather than AcceptEdit.
            data.Node.EndEdit(data.ColumnIndex, true);
            if (dialog.ShowDialog(view) == DialogResult.OK)
            {
                modelNode.SetValue(data.ColumnIndex, dialog.ColorFontViewInPixels);
            }
         }

         return null;
      }

      public object AcceptEdit(TreeTableViewNode node, Control control)
      {
         return null;
      }

      public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
      {
         return true;
      }

     #endregion

   }
}
