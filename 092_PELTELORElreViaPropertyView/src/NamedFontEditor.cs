/*
 * Edits a font cell in place with a panel that holds a FontPicker and a "..." button for a full
 * font dialog. A choice made in the picker reaches the cell through AcceptEdit. A choice made
 * through the button's dialog is written straight to the model node by the click handler. Which
 * dialog the button opens depends on whether target fonts were passed to the constructor. The
 * button's Tag carries the cell's node and column, so the click handler can find the model node.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.Windows.Forms.Design;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualPaintCommands;


namespace PELTELOR.ElreVia.PropertyView
{
	public class NamedFontEditor : ITreeTableViewEditor
	{
		private IEnumerable<INamedFontDescription> _namedFonts;

		/// <summary>
		/// When null, the button opens a general FontDialog; otherwise it opens a TargetFontDialog
		/// built from these fonts and the colors.
		/// </summary>
		private IVisualTargetFonts _fonts;
		private Color[] _colors;
		
		public NamedFontEditor(IEnumerable<INamedFontDescription> namedFonts)
		{
			_namedFonts = namedFonts;
		}

		public NamedFontEditor(IEnumerable<INamedFontDescription> namedFonts, IVisualTargetFonts fonts, Color[] colors)
		{
			_namedFonts = namedFonts;
            _fonts = fonts;
            _colors = colors;
		}
		
		// starts the font picker
		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			TreeTableView view;
			if ((view = node.View) == null)
				throw new ArgumentException("The node is not associated with a view.");
			
			NodeIndexCellData data = new NodeIndexCellData(node, nColumnIndex);

			// The cell value must implement IFontDescription; any other type throws
			// InvalidCastException here.
			IFontDescription font = (IFontDescription)node.CellValues[nColumnIndex];
			
			Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.ContentArea);

			Panel panel = new Panel();
			FontPicker picker = new FontPicker(_namedFonts);
			Button buttonForConfigurationDialog = new Button();

			panel.Bounds = bounds;

			string strDotDotDot = "...";
			// The button width scales with the view font. For example, a 9 pt font gives a
			// 27-pixel button at the right edge, and a 200-pixel cell leaves 173 pixels for the
			// picker.
			int nButtonWidth = (int)(view.Font.SizeInPoints * 3);
			
			buttonForConfigurationDialog.FlatStyle = FlatStyle.Standard;
			buttonForConfigurationDialog.Text = strDotDotDot;
			buttonForConfigurationDialog.Size = new Size(nButtonWidth, bounds.Height);
			buttonForConfigurationDialog.Location = new Point(bounds.Width - nButtonWidth, 0);
			buttonForConfigurationDialog.Font = view.Font;
			buttonForConfigurationDialog.Tag = data;
			buttonForConfigurationDialog.Click += new EventHandler(OnFontButtonClick);

			picker.Location = Point.Empty;
			picker.Size = new Size(bounds.Width - buttonForConfigurationDialog.Width, bounds.Height);

			// A named font preselects the named entry; any other description is shown as an
			// explicit font.
			if (font is INamedFontDescription)
				picker.NamedFontSelection = (INamedFontDescription)font;
			else
				picker.ExplicitFontSelection = font;

			// The picker must be added first, because AcceptEdit reads Controls[0] as the picker.
			panel.Controls.Add(picker);
			panel.Controls.Add(buttonForConfigurationDialog);
			return panel;
		}

        /// <summary>
        /// Opens the chosen dialog for the cell stored in the button's Tag and writes an OK result
        /// directly through the model node.
        /// </summary>
        private void OnFontButtonClick(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            FontDialog d = null;
            TargetFontDialog targetFontDialog = null;
            if (_fonts == null)
            {
                // General Font Dialog
                d = new FontDialog();
                d.ShowEffects = true;
            }
            else
            {
                targetFontDialog = new TargetFontDialog(_fonts, _colors);
            }
            NodeIndexCellData data = btn.Tag as NodeIndexCellData;
            if (data != null)
            {
                TreeTableView view = data.Node.View;
                if (view == null)
                    throw new ArgumentException("The node is not associated with a view.");

                ITreeTableNode modelNode = view.GetModelNode(data.Node);

                if (modelNode == null)
                    throw new ArgumentException("The node is not associated to a model node.");

                try
                {
                    if (d != null)
                    {
                        // FontDialog
                        IFontDescription oldFont = (IFontDescription)data.Node.CellValues[data.ColumnIndex];
                        // The in-place edit is closed before the modal dialog opens, so the value
                        // written through the model node is not replaced by the picker's
                        // selection.
                        data.Node.EndEdit(data.ColumnIndex, true);
                        // The stored size is treated as pixels when the initial dialog font is
                        // built.
                        d.Font = new Font(oldFont.Name,oldFont.Size,oldFont.Style,GraphicsUnit.Pixel);
                        if (d.ShowDialog(view) == DialogResult.OK)
                        {
                            // The result becomes an explicit font with the dialog's color and no
                            // extra style flags.
                            IFontDescription updatedFont = new ExplicitFontDescription(d.Font,d.Color,FontStyleFlags.None);
                            modelNode.SetValue(data.ColumnIndex, updatedFont);
                        }
                    }
                    else
                    {
                        // TargetFontDialog
                        IFontDescription oldFont = (IFontDescription)data.Node.CellValues[data.ColumnIndex];
                        Color color = Color.Black;
                        // A named style color cannot be edited here, so the dialog hides its color
                        // choice and starts from black.
                        if (oldFont.Color is INamedStyleColor)
                        {
                            // no changes possible, because you have to use the "normal" customization evironment
                            color = Color.Black;
                            targetFontDialog.HideFontColor = true;
                        }
                        else
                            color = (Color)oldFont.Color;

                        if (oldFont is IAdditionalFontStyle)
                            targetFontDialog.AdditionalFontStyle = ((IAdditionalFontStyle)oldFont).AdditionalFontStyle;

                        // A DoubleFontSize above 0.1 takes precedence over Size. For example, 10.5
                        // is used when it is set, while 0 falls back to Size.
                        float fFontSize = oldFont is IFontDescription3 && ((IFontDescription3)oldFont).DoubleFontSize > 0.1 ?
                                              (float)((IFontDescription3)oldFont).DoubleFontSize :
                                              oldFont.Size;

                        ColorFontView actView = new ColorFontView(color, new Font(oldFont.Name, fFontSize, oldFont.Style, GraphicsUnit.Pixel));
                        actView.FontName = oldFont.Name;
                        targetFontDialog.ColorFontView = actView;

                        data.Node.EndEdit(data.ColumnIndex, true);
                        if (targetFontDialog.ShowDialog(view) == DialogResult.OK)
                        {
                            ColorFontView view3s = targetFontDialog.ColorFontViewInPixels;
                            // The result comes from the pixel-based view: SizeInPoints is passed
                            // to the constructor, and Font.Size goes into DoubleFontSize.
                            ExplicitFontDescription updatedFont = new ExplicitFontDescription(view3s.FontName, view3s.Font.Style, view3s.Font.SizeInPoints, view3s.Color, targetFontDialog.AdditionalFontStyle);
                            updatedFont.DoubleFontSize = view3s.Font.Size;
                            modelNode.SetValue(data.ColumnIndex, updatedFont);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception raised while building the font or running the dialog is shown
                    // as an error with the FontNotChanged text; the cell keeps its old value.
                    APEnvironment.MessageService.Error(ex.Message+" "+ APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FontNotChanged"), "PropertyView_NoTrueTypeFont");
                }
            }
        }

		// called when the font picker dialog is accepted
		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			// Returns the picker's named selection when there is one, and its explicit selection
			// otherwise; returns null when the first child is not a FontPicker.
			if (control.Controls.Count > 0)
			{
				FontPicker picker = control.Controls[0] as FontPicker;
				if (picker != null)
				{
					INamedFontDescription namedFont = picker.NamedFontSelection;
					if (namedFont != null)
						return namedFont;
					else
						return picker.ExplicitFontSelection;
				}
			}
			
			return null;
		}
		
		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}
	}
}
