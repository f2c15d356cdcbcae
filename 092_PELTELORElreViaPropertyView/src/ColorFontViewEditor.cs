/*
 * Edits a cell whose value is a ColorFontView by showing a panel with a text box for the font
 * string and a "..." button that opens a font dialog. BeginEdit builds the panel and records the
 * starting text in static fields. AcceptEdit later parses the text box back into a Font with a
 * TypeConverter and stores it in the cell value in pixel units. The button's handler instead ends
 * the edit and writes the dialog's font and color straight to the model node. AcceptEdit reads the
 * static fields set by the latest BeginEdit, so for a given cell the two must run in that order.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;

using System.ComponentModel;
using System.Drawing;


namespace PELTELOR.ElreVia.PropertyView
{
    /// <summary>
    /// <para>This editor handles colored fonts</para>
    /// </summary>
    public class ColorFontViewEditor
        : ITreeTableViewEditor
    {

        /// <summary>
        /// Builds the editing control for one cell and returns the panel, not the text box; the
        /// caller later hands that same panel to AcceptEdit. The cell value must be a
        /// ColorFontView, or the cast below throws InvalidCastException.
        /// </summary>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, Char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            TreeTableView view = node.View;

            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            // Travels on the button's Tag, so the click handler can find the node and column again
            // without any instance state.
            NodeIndexCellData tagNodeIndexCellData = new NodeIndexCellData(node, nColumnIndex);


            // The same object is kept on the text box's Tag, so AcceptEdit changes this instance
            // and returns it.
            ColorFontView cfv = (ColorFontView)node.CellValues[nColumnIndex];


            HorizontalAlignment halign = view.Columns[nColumnIndex].TextAlign;


            Rectangle fontRectangle = node.GetBounds(nColumnIndex, CellBoundsPortion.EntireCell);

            


            {
                //Panel may then be passed as resulting control
                Panel panel = new Panel();
                TextBox textbox = new TextBox();
                Button fontButton = new Button();



                // The panel covers the whole cell, and its children are placed relative to the
                // panel's top-left corner.
                panel.Bounds = fontRectangle;


                //Set Color Font 
                cfv.Font = new Font(cfv.Font.Name, cfv.Font.SizeInPoints, cfv.Font.Style, GraphicsUnit.Point);

                //Font_Button_on_the_right_hand
                string buttonCaption = "...";
                int buttonWidth = 0;
                // The button width follows the view's font. For example, a 9 pt view font gives a
                // 27 px button, which sits flush with the right edge of the cell.
                buttonWidth = (int)(view.Font.SizeInPoints * 3);


                fontButton.FlatStyle = FlatStyle.Standard;
                fontButton.Text = buttonCaption;
                fontButton.Size = new Size(buttonWidth, fontRectangle.Height);
                // For a cell 150 px wide and a 27 px button, the button starts at x = 123 and the
                // text box gets the remaining 123 px.
                fontButton.Location = new Point(fontRectangle.Width - buttonWidth, 0);
                fontButton.Font = view.Font;
                fontButton.Tag = tagNodeIndexCellData;
                fontButton.Click += new EventHandler(OnFontButtonClick);


                //rescale widthin textbox because of button width
                fontRectangle.Width = fontRectangle.Width - buttonWidth;



                //Font_TextBox
                textbox.AutoSize = false;
                textbox.BackColor = view.BackColor;
                textbox.BorderStyle = BorderStyle.FixedSingle;
                textbox.Size = new System.Drawing.Size(fontRectangle.Width, fontRectangle.Height);
                textbox.Location = System.Drawing.Point.Empty;
                textbox.Font = view.Font;
                textbox.ForeColor = view.ForeColor;


                // A '\0' cImmediate means no key started the edit, so the box shows the whole font
                // as text. The font was rebuilt in points just above, so this string carries the
                // point size. Otherwise the typed character replaces the text.
                textbox.Text = cImmediate == '\0' ? ConvertToString(cfv.Font) : cImmediate.ToString();

                // The text from before adaptation is kept so that AcceptEdit can parse it when the
                // user leaves the adapted text unchanged.
                s_stFontInit = textbox.Text;

                textbox.Text = Utilities.AdaptFontSize(textbox.Text);

                // AcceptEdit compares the final text against this value to tell whether the user
                // edited anything.
                s_stFontInitAdapted = textbox.Text;


                textbox.TextAlign = halign;
                textbox.Tag = cfv;

                // With a whole font string the text is selected so typing replaces it. With a
                // typed character the caret goes after that character so typing continues.
                if (cImmediate == '\0')
                    textbox.SelectAll();
                else
                    textbox.Select(1, 0);



                // The order matters: AcceptEdit takes Controls[0] as the text box.
                panel.Controls.Add(textbox);
                panel.Controls.Add(fontButton);


                return panel;
            }

        }

        /// <summary>
        /// Opens a font dialog, with color and effects, that starts from the cell's current font
        /// and color. If the button's Tag is not a NodeIndexCellData, nothing happens.
        /// </summary>
        private void OnFontButtonClick(Object sender, EventArgs e)
        {
            Button fontButton = sender as Button;
            FontDialog fontDlg = new FontDialog();
            fontDlg.ShowColor = true;
            fontDlg.ShowEffects = true;

            NodeIndexCellData tagNodeIndexCellData = fontButton.Tag as NodeIndexCellData;
            if (tagNodeIndexCellData != null)
            {
                TreeTableView view = tagNodeIndexCellData.Node.View;

                if (view == null)
                    throw new ArgumentException("The node is not associated with a view.");

                ITreeTableNode modelNode = view.GetModelNode(tagNodeIndexCellData.Node);
                if (modelNode == null)
                {
                    throw new ArgumentException("The node is not associated to a model node.");
                }

                ColorFontView cfV = (ColorFontView)tagNodeIndexCellData.Node.CellValues[tagNodeIndexCellData.ColumnIndex];



                fontDlg.Font = cfV.Font;
                fontDlg.Color = cfV.Color;




                // The in-place edit on that cell is ended before the modal dialog opens. The
                // dialog's result bypasses AcceptEdit and goes to the model node below.
                tagNodeIndexCellData.Node.EndEdit(tagNodeIndexCellData.ColumnIndex, true);
                if (fontDlg.ShowDialog(view) == DialogResult.OK)
                {
                    // The dialog returns points, which are stored as pixels at 96 per inch: 12 pt
                    // becomes 12 * 96 / 72 = 16 px. On Cancel the cell value stays unchanged.
                    cfV.Font = new Font(fontDlg.Font.Name, fontDlg.Font.Size * 96 / 72, fontDlg.Font.Style, GraphicsUnit.Pixel);
                    cfV.FontName = fontDlg.Font.Name;
                    cfV.Color = fontDlg.Color;


                    // Writing to the model node is what makes the new font and color take effect,
                    // because the dialog result never passes through AcceptEdit.
                    modelNode.SetValue(tagNodeIndexCellData.ColumnIndex, cfV);
                }
            }
        }


        /// <summary>
        /// Expects the panel from BeginEdit. It returns null if the control has no children or if
        /// the first child is not a TextBox.
        /// </summary>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            if (control.Controls.Count > 0)
            {
                // panel has two children:
                // Control[0]: TextBox to edit the text
                TextBox text = control.Controls[0] as TextBox;
                if (text != null)
                {
                    ColorFontView cfV = (ColorFontView)text.Tag;

                    Font fontInit = null;

                    // Unchanged text is parsed from the pre-adaptation string. Edited text is
                    // parsed as typed, with the converter for the Font's runtime type.
                    if (text.Text == s_stFontInitAdapted)
                    {
                        fontInit = (Font)ConvertFromString(s_stFontInit, cfV.Font.GetType());
                    }
                    else
                    {
                        fontInit = (Font)ConvertFromString(text.Text, cfV.Font.GetType());
                    }

                    {
                        // The parsed point size is stored as pixels, the same way as in the dialog
                        // path; for example, 9 pt becomes 12 px. The color is left as it was,
                        // because the text only describes the font.
                        cfV.Font = new Font(fontInit.Name, fontInit.Size * 96 / 72, fontInit.Style, GraphicsUnit.Pixel);
                        cfV.FontName = fontInit.Name;
                    }


                    return cfV;
                }
            }
            return null;

        }

        /// <summary>
        /// This editor never starts on a single click.
        /// </summary>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// A single shared instance, returned by GenericPropertyViewEditor for named-font items
        /// that have no font list or constraint.
        /// </summary>
        public static ITreeTableViewEditor ColorFontEditor
        {
            get
            {
                return s_fontEditor;
            }
        }
        /// <summary>
        /// Uses the type's TypeConverter with the current culture. It returns null for a null value
        /// or when the converter cannot produce a string.
        /// </summary>
        protected virtual String ConvertToString(object value)
        {
            if (value != null)
            {
                TypeConverter tc = TypeDescriptor.GetConverter(value);
                if (tc != null)
                {
                    if (tc.CanConvertTo(typeof(String)))
                    {
                        return tc.ConvertToString(value);
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// The counterpart of ConvertToString. It parses with the converter for the given type and
        /// returns null for null text or when the type cannot be converted from a string.
        /// </summary>
        protected virtual object ConvertFromString(String stText, Type type)
        {
            if (stText != null)
            {
                TypeConverter tc = TypeDescriptor.GetConverter(type);
                if (tc != null)
                {
                    if (tc.CanConvertFrom(typeof(String)))
                    {
                        return tc.ConvertFromString(stText);
                    }
                }
            }
            return null;
        }
        #region data
        static ColorFontViewEditor s_fontEditor = new ColorFontViewEditor();

        /// <summary>
        /// These are static, so all instances share one pair of values, and each BeginEdit
        /// overwrites them.
        /// </summary>
        static String s_stFontInit = String.Empty;
        static String s_stFontInitAdapted = String.Empty;
        #endregion
    }
}
