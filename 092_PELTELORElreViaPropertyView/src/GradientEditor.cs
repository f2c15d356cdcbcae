/*
 * Edits a gradient cell through a modal dialog and returns a zero-size panel whose Tag carries the
 * chosen gradient. BeginEdit first builds a new GradientView from the cell value. It then decides
 * whether the dialog should offer transparency, and shows the dialog. On OK it stores the dialog's
 * gradient in the panel's Tag and marks the edit complete, and AcceptEdit hands that Tag back to
 * the view. On Cancel, BeginEdit returns null, so there is no control to accept.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms.Design;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;


namespace PELTELOR.ElreVia.PropertyView
{
   public class GradientEditor : ITreeTableViewEditor
   {
      /// <summary>
      /// Holds the cell value read by the most recent BeginEdit; it is shared across calls on the
      /// same editor instance.
      /// </summary>
      GradientView gradient;
      #region Members

      /// <summary>
      /// When true, transparency is offered regardless of the colors; when false,
      /// CheckColorsForTransparency decides for each edit.
      /// </summary>
      bool _bUseTransparency = false;

      #endregion

      #region Constructors

      public GradientEditor() {}
      public GradientEditor(bool bUseTransparency)
      {
         _bUseTransparency = bUseTransparency;
      }
      #endregion  

      #region IPropertyViewEditor members

      public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
      {
         if (node == null)
            throw new ArgumentNullException("node");

         TreeTableView view;
         if ((view = node.View) == null)
            throw new ArgumentException("The node is not associated with a view.");

         NodeIndexCellData data = new NodeIndexCellData(node, nColumnIndex);

         // The cell value must be a GradientView; any other type throws InvalidCastException here.
         gradient = (GradientView)node.CellValues[nColumnIndex];

         Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.ContentArea);
         
         Panel panel = new Panel();
         TextBox text = new TextBox();
        
         panel.Bounds = bounds;
         text.Size = new Size(0, 0);
         
         panel.Controls.Add(text);

         if (data != null)
         {
            // The dialog gets a new GradientView built from every field of the cell value, rather
            // than the cell value itself.
            GradientView gradient1 = new GradientView(gradient.Color_1, gradient.Color_2, gradient.Angle, gradient.Center,
                                                          gradient.GradientType, gradient.UseTwoColors, gradient.Brightness, gradient.Color_Brightness, (object[][])gradient.NamedColors);

            bool bUseTransparency = _bUseTransparency;

            if (!bUseTransparency)
            {
               // Switches transparency on when a relevant color already has alpha below 255, so a
               // translucent gradient still opens with the transparency option.
               bUseTransparency = CheckColorsForTransparency(gradient1);
            }

            GradientEditorDialog editorDialog = new GradientEditorDialog(gradient1, bUseTransparency);

            ITreeTableNode modelNode;

            if (data.Node.View == null)
               throw new ArgumentException("The node is not associated with a view.");

            if ((modelNode = view.GetModelNode(data.Node)) == null)
               throw new ArgumentException("The node is not associated to a model node.");


            data.Node.EndEdit(data.ColumnIndex, true);
            // The dialog is shown without an owner, unlike the other dialogs, which take the view
            // as owner.
            if (editorDialog.ShowDialog() == DialogResult.OK)
                panel.Tag = editorDialog.Gradient;
            else
                return null;


         }
               
         // This line is reached only after OK, because Cancel returns earlier; the panel's Tag
         // then holds the new gradient for AcceptEdit.
         bEditComplete = true;
         return panel;
      }
        
      // Methode wird aufgerufen wenn der Dialog mit ok beendet wird
      // gibt den ausgewählten Farbverlauf zurück
      public object AcceptEdit(TreeTableViewNode node, Control control)
      {
         // Returns the gradient stored in the Tag by BeginEdit, or null when there is no control
         // or no Tag.
         if (control != null)
         {
            if (control.Tag != null)
               return control.Tag;
         }
				return null;
      }

      /// <summary>
      /// Uses the value's TypeDescriptor converter; returns null for a null value or when the
      /// converter cannot produce a string.
      /// </summary>
      protected virtual string ConvertToString(object value)
      {
         if (value != null)
         {
            TypeConverter cv = TypeDescriptor.GetConverter(value);
            if (cv != null && cv.CanConvertTo(typeof(string)))
               return cv.ConvertToString(value);
         }
         return null;
      }

      /// <summary>
      /// Uses the converter for the target type; returns null for null text or when the type cannot
      /// be converted from a string.
      /// </summary>
      protected virtual object ConvertFromString(string stText, Type type)
      {
         if (stText != null)
         {
            TypeConverter cv = TypeDescriptor.GetConverter(type);
            if (cv != null && cv.CanConvertFrom(typeof(string)))
               return cv.ConvertFromString(stText);
         }
         return null;
      }
      
      public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
      {
         return true;
      }

      /// <summary>
      /// Color_1 is always checked. The second check uses Color_2 when UseTwoColors is 0 and
      /// Color_Brightness otherwise. For example, Color_1 alpha 255, UseTwoColors 0 and Color_2
      /// alpha 128 gives true.
      /// </summary>
      private bool CheckColorsForTransparency(GradientView editorValue)
      {
         Color color = (Color)editorValue.Color_1.Color;

         if (color.A < 255)
            return true;

         if (editorValue.UseTwoColors == 0)
         {
            color = (Color)editorValue.Color_2.Color;
            if (color.A < 255)
               return true;
         }
         else
         {
            color = (Color)editorValue.Color_Brightness.Color;
            if (color.A < 255)
               return true;
         }

         return false;

      }

      #endregion

   }
}
