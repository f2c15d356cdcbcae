/*
 * Lets the user view and edit the foreground color, background color and font style of eighteen
 * syntax categories, whose values are held in OptionsHelper properties. Selecting a list box entry
 * runs UpdateDisplayItemControls, which reads that category's values into two color pickers and
 * four style check boxes. Any edit in those controls runs ChangeDisplayItem, which reads all six
 * controls back and stores them under the currently selected list index. Both paths end by
 * restyling a preview label with the option font. The DISPLAYITEM constants are list box
 * positions, so the resource item order and the constants have to stay aligned.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.IECTextEditor
{
	/// <summary>
	/// UserControl for the syntax highlighting options.
	/// </summary>
	[AssociatedOnlineHelpTopic(@"elrevia.chm::/_cds_dlg_options_syntax_high.htm")]
	[AssociatedOnlineHelpTopic(@"elrevia.chm::/Options_Syntax_Highlighting.htm")]
	[AssociatedOnlineHelpTopic(@"core.Frame.Preferences.Options.chm::/Options,_Syntax_Highlighting.htm")]
	public class SyntaxHighlightingOptionControl : System.Windows.Forms.UserControl
	{
		/// <summary>Index for boolean syntax</summary>
		private const int DISPLAYITEM_BOOLEAN =0;
		/// <summary>Index for date syntax</summary>
		private const int DISPLAYITEM_DATE =1;
		/// <summary>Index for date and time syntax</summary>
		private const int DISPLAYITEM_DATEANDTIME =2;
		/// <summary>Index for duration syntax</summary>
		private const int DISPLAYITEM_DURATION =3;
		/// <summary>Index for time of day syntax</summary>
		private const int DISPLAYITEM_TIMEOFDAY =4;
		/// <summary>Index for double byte string syntax</summary>
		private const int DISPLAYITEM_DOUBLEBYTESTRING =5;
		/// <summary>Index for single byte string syntax</summary>
		private const int DISPLAYITEM_SINGLEBYTESTRING =6;
		/// <summary>Index for integer syntax</summary>
		private const int DISPLAYITEM_INTEGER =7;
		/// <summary>Index for real syntax</summary>
		private const int DISPLAYITEM_REAL =8;
		/// <summary>Index for comment syntax</summary>
		private const int DISPLAYITEM_COMMENT =9;
		/// <summary>Index for documentation comment syntax</summary>
		private const int DISPLAYITEM_DOCCOMMENT =10;
		/// <summary>Index for pragma syntax</summary>
		private const int DISPLAYITEM_PRAGMA =11;
		/// <summary>Index for direct variable syntax</summary>
		private const int DISPLAYITEM_DIRECTVARIABLE =12;
		/// <summary>Index for identifier syntax</summary>
		private const int DISPLAYITEM_IDENTIFIER =13;
		/// <summary>Index for operator syntax</summary>
		private const int DISPLAYITEM_OPERATOR =14;
		/// <summary>Index for keyword syntax</summary>
		private const int DISPLAYITEM_KEYWORD =15;
		/// <summary>Index for error syntax</summary>
		private const int DISPLAYITEM_ERROR =16;
		/// <summary>Index for region pragma</summary>
		private const int DISPLAYITEM_REGION_PRAGMA =17;
		/// <summary>
		/// Preview label. Both the load path and the store path set its colors and give it a font
		/// built from the option font name, the option font size and the current style.
		/// </summary>
		private System.Windows.Forms.Label _sampleLabel2;
		private System.Windows.Forms.Label _sampleLabel;
		private ColorPicker _itemBackgroundColorPicker;
		private System.Windows.Forms.Label _itemBackgroundLabel;
		/// <summary>
		/// Its SelectedIndex is the only link between the edit controls and a category. Every edit
		/// handler passes it to ChangeDisplayItem, so it decides which OptionsHelper values get
		/// written.
		/// </summary>
		private System.Windows.Forms.ListBox _displayItemsListBox;
		private System.Windows.Forms.Label _displayItemsLabel;
		private System.Windows.Forms.CheckBox _strikeoutCheckBox;
		private System.Windows.Forms.CheckBox _underlineCheckBox;
		private System.Windows.Forms.CheckBox _italicCheckBox;
		private System.Windows.Forms.CheckBox _boldCheckBox;
		private ColorPicker _itemForegroundColorPicker;
		private System.Windows.Forms.Label _itemForegroundLabel;
		private System.Windows.Forms.Label _itemFontStyleLabel;
		/// <summary>
		/// Disposed in Dispose. InitializeComponent never assigns it, so it can be null, which the
		/// null check there handles.
		/// </summary>
		private System.ComponentModel.Container components;

		/// <summary>
		/// Constructor.
		/// </summary>
		public SyntaxHighlightingOptionControl()
		{
			// Creates the child controls and wires their event handlers. No option values are
			// loaded until OnLoad.
			InitializeComponent();
		}

		/// <summary>
		/// Overridden Dispose to handle disposing of "components" container.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			// Child resources are released only on an explicit Dispose, not on a finalizer pass.
			if( disposing )
			{
                if (components != null)
                {
                    components.Dispose();
                }
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Prepare the controls.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			// Calling base first raises the Load event before any option values are pushed into
			// the child controls.
			base.OnLoad(e);
			// This call runs while SelectedIndex is still -1. Any CheckedChanged it raises reaches
			// ChangeDisplayItem(-1), which matches no case and only refreshes the preview, so
			// nothing is written to OptionsHelper.
			UpdateDisplayItemControls(DISPLAYITEM_BOOLEAN);
			// Moving the selection from -1 to 0 raises SelectedIndexChanged, which loads the
			// Boolean values a second time. The index is now set, so later edits are stored under
			// Boolean.
			_displayItemsListBox.SelectedIndex = DISPLAYITEM_BOOLEAN;
		}

		/// <summary>
		/// Update the controls which display foreground color, background color, and font style.
		/// </summary>
		/// <param name="nDisplayItem"></param>
		private void UpdateDisplayItemControls(int nDisplayItem)
		{
			// Filled by the switch below. The default label makes every path assign all three,
			// which the compiler requires before they are used.
			Color color;
			Color backColor;
			FontStyle fontStyle;

			// nDisplayItem comes straight from SelectedIndex; for example, 7 picks Integer. The
			// mapping holds only while the list items follow the DISPLAYITEM order.
			switch (nDisplayItem)
			{
				case DISPLAYITEM_BOOLEAN:
					color = OptionsHelper.BooleanForegroundColor;
					backColor = OptionsHelper.BooleanBackgroundColor;
					fontStyle = OptionsHelper.BooleanFontStyle;
					break;
				case DISPLAYITEM_DATE:
					color = OptionsHelper.DateForegroundColor;
					backColor = OptionsHelper.DateBackgroundColor;
					fontStyle = OptionsHelper.DateFontStyle;
					break;
				case DISPLAYITEM_DATEANDTIME:
					color = OptionsHelper.DateAndTimeForegroundColor;
					backColor = OptionsHelper.DateAndTimeBackgroundColor;
					fontStyle = OptionsHelper.DateAndTimeFontStyle;
					break;
				case DISPLAYITEM_DURATION:
					color = OptionsHelper.DurationForegroundColor;
					backColor = OptionsHelper.DurationBackgroundColor;
					fontStyle = OptionsHelper.DurationFontStyle;
					break;
				case DISPLAYITEM_TIMEOFDAY:
					color = OptionsHelper.TimeOfDayForegroundColor;
					backColor = OptionsHelper.TimeOfDayBackgroundColor;
					fontStyle = OptionsHelper.TimeOfDayFontStyle;
					break;
				case DISPLAYITEM_DOUBLEBYTESTRING:
					color = OptionsHelper.DoubleByteStringForegroundColor;
					backColor = OptionsHelper.DoubleByteStringBackgroundColor;
					fontStyle = OptionsHelper.DoubleByteStringFontStyle;
					break;
				case DISPLAYITEM_SINGLEBYTESTRING:
					color = OptionsHelper.SingleByteStringForegroundColor;
					backColor = OptionsHelper.SingleByteStringBackgroundColor;
					fontStyle = OptionsHelper.SingleByteStringFontStyle;
					break;
				case DISPLAYITEM_INTEGER:
					color = OptionsHelper.IntegerForegroundColor;
					backColor = OptionsHelper.IntegerBackgroundColor;
					fontStyle = OptionsHelper.IntegerFontStyle;
					break;
				case DISPLAYITEM_REAL:
					color = OptionsHelper.RealForegroundColor;
					backColor = OptionsHelper.RealBackgroundColor;
					fontStyle = OptionsHelper.RealFontStyle;
					break;
				case DISPLAYITEM_COMMENT:
					color = OptionsHelper.CommentForegroundColor;
					backColor = OptionsHelper.CommentBackgroundColor;
					fontStyle = OptionsHelper.CommentFontStyle;
					break;
				case DISPLAYITEM_DOCCOMMENT:
					color = OptionsHelper.DocCommentForegroundColor;
					backColor = OptionsHelper.DocCommentBackgroundColor;
					fontStyle = OptionsHelper.DocCommentFontStyle;
					break;
				case DISPLAYITEM_PRAGMA:
					color = OptionsHelper.PragmaForegroundColor;
					backColor = OptionsHelper.PragmaBackgroundColor;
					fontStyle = OptionsHelper.PragmaFontStyle;
					break;
				case DISPLAYITEM_DIRECTVARIABLE:
					color = OptionsHelper.DirectVariableForegroundColor;
					backColor = OptionsHelper.DirectVariableBackgroundColor;
					fontStyle = OptionsHelper.DirectVariableFontStyle;
					break;
				// Any unmatched index, such as -1 when nothing is selected or a value above 17,
				// loads the Identifier values.
				default:
				case DISPLAYITEM_IDENTIFIER:
					color = OptionsHelper.IdentifierForegroundColor;
					backColor = OptionsHelper.IdentifierBackgroundColor;
					fontStyle = OptionsHelper.IdentifierFontStyle;
					break;
				case DISPLAYITEM_OPERATOR:
					color = OptionsHelper.OperatorForegroundColor;
					backColor = OptionsHelper.OperatorBackgroundColor;
					fontStyle = OptionsHelper.OperatorFontStyle;
					break;
				case DISPLAYITEM_KEYWORD:
					color = OptionsHelper.KeywordForegroundColor;
					backColor = OptionsHelper.KeywordBackgroundColor;
					fontStyle = OptionsHelper.KeywordFontStyle;
					break;
				case DISPLAYITEM_ERROR:
					color = OptionsHelper.ErrorForegroundColor;
					backColor = OptionsHelper.ErrorBackgroundColor;
					fontStyle = OptionsHelper.ErrorFontStyle;
					break;
				case DISPLAYITEM_REGION_PRAGMA:
					color = OptionsHelper.RegionPragmaForegroundColor;
					backColor = OptionsHelper.RegionPragmaBackgroundColor;
					fontStyle = OptionsHelper.RegionPragmaFontStyle;
					break;
			}

			// Assigning these controls can raise their change events. For the check boxes,
			// CheckedChanged fires whenever the value actually changes, which calls
			// ChangeDisplayItem with the selected index and writes the control state back to
			// OptionsHelper partway through this update.
			_itemForegroundColorPicker.Color = color;
			_itemBackgroundColorPicker.Color = backColor;

			// Each box tests one flag of the style; for example, Bold|Underline checks bold and
			// underline and clears italic and strikeout. The colors are set first and the boxes in
			// order, so by the last box that changes, all six controls hold the loaded values and
			// the final write-back carries exactly what was read.
			_boldCheckBox.Checked = (fontStyle & FontStyle.Bold) != 0;
			_italicCheckBox.Checked = (fontStyle & FontStyle.Italic) != 0;
			_underlineCheckBox.Checked = (fontStyle & FontStyle.Underline) != 0;
			_strikeoutCheckBox.Checked = (fontStyle & FontStyle.Strikeout) != 0;

			// Preview
			_sampleLabel2.ForeColor = color;
			// The preview takes the loaded colors directly rather than relying on any write-back.
			_sampleLabel2.BackColor = backColor;
			// Only the style varies per category. The font name and size come from the shared
			// OptionsHelper settings.
			_sampleLabel2.Font = CombineFont(OptionsHelper.Font, OptionsHelper.FontSize, fontStyle);
		}

		/// <summary>
		/// Change the display item.
		/// </summary>
		/// <param name="nDisplayItem"></param>
		private void ChangeDisplayItem(int nDisplayItem)
		{
			// All six controls are read, not only the one that changed, so each edit stores a
			// complete set of values for the category.
			Color color = _itemForegroundColorPicker.Color;
			Color backColor = _itemBackgroundColorPicker.Color;

			// Regular is the empty flag set, and each checked box ORs in its flag; for example,
			// bold and strikeout checked give Bold|Strikeout.
			FontStyle fontStyle = FontStyle.Regular;
			if (_boldCheckBox.Checked)
			{
				fontStyle |= FontStyle.Bold;
			}
			if (_italicCheckBox.Checked)
			{
				fontStyle |= FontStyle.Italic;
			}
			if (_underlineCheckBox.Checked)
			{
				fontStyle |= FontStyle.Underline;
			}
			if (_strikeoutCheckBox.Checked)
			{
				fontStyle |= FontStyle.Strikeout;
			}

			// Unlike the load switch, this one has no default. An index of -1 or one outside 0..17
			// stores nothing, while the preview below is still updated.
			switch (nDisplayItem)
			{
				case DISPLAYITEM_BOOLEAN:
					OptionsHelper.BooleanForegroundColor = color;
					OptionsHelper.BooleanBackgroundColor = backColor;
					OptionsHelper.BooleanFontStyle = fontStyle;
					break;
				case DISPLAYITEM_DATE:
					OptionsHelper.DateForegroundColor = color;
					OptionsHelper.DateBackgroundColor = backColor;
					OptionsHelper.DateFontStyle = fontStyle;
					break;
				case DISPLAYITEM_DATEANDTIME:
					OptionsHelper.DateAndTimeForegroundColor = color;
					OptionsHelper.DateAndTimeBackgroundColor = backColor;
					OptionsHelper.DateAndTimeFontStyle = fontStyle;
					break;
				case DISPLAYITEM_DURATION:
					OptionsHelper.DurationForegroundColor = color;
					OptionsHelper.DurationBackgroundColor = backColor;
					OptionsHelper.DurationFontStyle = fontStyle;
					break;
				case DISPLAYITEM_TIMEOFDAY:
					OptionsHelper.TimeOfDayForegroundColor = color;
					OptionsHelper.TimeOfDayBackgroundColor = backColor;
					OptionsHelper.TimeOfDayFontStyle = fontStyle;
					break;
				case DISPLAYITEM_DOUBLEBYTESTRING:
					OptionsHelper.DoubleByteStringForegroundColor = color;
					OptionsHelper.DoubleByteStringBackgroundColor = backColor;
					OptionsHelper.DoubleByteStringFontStyle = fontStyle;
					break;
				case DISPLAYITEM_SINGLEBYTESTRING:
					OptionsHelper.SingleByteStringForegroundColor = color;
					OptionsHelper.SingleByteStringBackgroundColor = backColor;
					OptionsHelper.SingleByteStringFontStyle = fontStyle;
					break;
				case DISPLAYITEM_INTEGER:
					OptionsHelper.IntegerForegroundColor = color;
					OptionsHelper.IntegerBackgroundColor = backColor;
					OptionsHelper.IntegerFontStyle = fontStyle;
					break;
				case DISPLAYITEM_REAL:
					OptionsHelper.RealForegroundColor = color;
					OptionsHelper.RealBackgroundColor = backColor;
					OptionsHelper.RealFontStyle = fontStyle;
					break;
				case DISPLAYITEM_COMMENT:
					OptionsHelper.CommentForegroundColor = color;
					OptionsHelper.CommentBackgroundColor = backColor;
					OptionsHelper.CommentFontStyle = fontStyle;
					break;
				case DISPLAYITEM_DOCCOMMENT:
					OptionsHelper.DocCommentForegroundColor = color;
					OptionsHelper.DocCommentBackgroundColor = backColor;
					OptionsHelper.DocCommentFontStyle = fontStyle;
					break;
				case DISPLAYITEM_PRAGMA:
					OptionsHelper.PragmaForegroundColor = color;
					OptionsHelper.PragmaBackgroundColor = backColor;
					OptionsHelper.PragmaFontStyle = fontStyle;
					break;
				case DISPLAYITEM_DIRECTVARIABLE:
					OptionsHelper.DirectVariableForegroundColor = color;
					OptionsHelper.DirectVariableBackgroundColor = backColor;
					OptionsHelper.DirectVariableFontStyle = fontStyle;
					break;
				case DISPLAYITEM_IDENTIFIER:
					OptionsHelper.IdentifierForegroundColor = color;
					OptionsHelper.IdentifierBackgroundColor = backColor;
					OptionsHelper.IdentifierFontStyle = fontStyle;
					break;
				case DISPLAYITEM_OPERATOR:
					OptionsHelper.OperatorForegroundColor = color;
					OptionsHelper.OperatorBackgroundColor = backColor;
					OptionsHelper.OperatorFontStyle = fontStyle;
					break;
				case DISPLAYITEM_KEYWORD:
					OptionsHelper.KeywordForegroundColor = color;
					OptionsHelper.KeywordBackgroundColor = backColor;
					OptionsHelper.KeywordFontStyle = fontStyle;
					break;
				case DISPLAYITEM_ERROR:
					OptionsHelper.ErrorForegroundColor = color;
					OptionsHelper.ErrorBackgroundColor = backColor;
					OptionsHelper.ErrorFontStyle = fontStyle;
					break;
				case DISPLAYITEM_REGION_PRAGMA:
					OptionsHelper.RegionPragmaForegroundColor = color;
					OptionsHelper.RegionPragmaBackgroundColor = backColor;
					OptionsHelper.RegionPragmaFontStyle = fontStyle;
					break;
			}

			// Preview
			_sampleLabel2.ForeColor = color;
			// The preview follows the control values even when the switch above stored nothing.
			_sampleLabel2.BackColor = backColor;
			_sampleLabel2.Font = CombineFont(OptionsHelper.Font, OptionsHelper.FontSize, fontStyle);
		}

		/// <summary>
		/// Return a new font.
		/// </summary>
		/// <param name="stFontName"></param>
		/// <param name="fFontSize"></param>
		/// <param name="fontStyle"></param>
		/// <returns></returns>
		private Font CombineFont(string stFontName, float fFontSize, FontStyle fontStyle)
		{
            // A new Font object is built on every preview refresh, with the name and size passed
            // through unchanged.
            return new Font(stFontName, fFontSize, fontStyle);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SyntaxHighlightingOptionControl));
            this._sampleLabel2 = new System.Windows.Forms.Label();
            this._sampleLabel = new System.Windows.Forms.Label();
            this._itemBackgroundColorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
            this._itemBackgroundLabel = new System.Windows.Forms.Label();
            this._displayItemsListBox = new System.Windows.Forms.ListBox();
            this._displayItemsLabel = new System.Windows.Forms.Label();
            this._strikeoutCheckBox = new System.Windows.Forms.CheckBox();
            this._underlineCheckBox = new System.Windows.Forms.CheckBox();
            this._italicCheckBox = new System.Windows.Forms.CheckBox();
            this._boldCheckBox = new System.Windows.Forms.CheckBox();
            this._itemForegroundColorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
            this._itemForegroundLabel = new System.Windows.Forms.Label();
            this._itemFontStyleLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // _sampleLabel2
            //
            this._sampleLabel2.BackColor = System.Drawing.Color.White;
            this._sampleLabel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this._sampleLabel2, "_sampleLabel2");
            this._sampleLabel2.ForeColor = System.Drawing.Color.Black;
            this._sampleLabel2.Name = "_sampleLabel2";
            //
            // _sampleLabel
            //
            resources.ApplyResources(this._sampleLabel, "_sampleLabel");
            this._sampleLabel.Name = "_sampleLabel";
            //
            // _itemBackgroundColorPicker
            //
            this._itemBackgroundColorPicker.Color = System.Drawing.Color.Black;
            resources.ApplyResources(this._itemBackgroundColorPicker, "_itemBackgroundColorPicker");
            this._itemBackgroundColorPicker.Name = "_itemBackgroundColorPicker";
            this._itemBackgroundColorPicker.SelectedNamedColor = null;
            this._itemBackgroundColorPicker.SelectedColorChanged += new System.EventHandler(this._itemBackgroundColorPicker_SelectedColorChanged);
            //
            // _itemBackgroundLabel
            //
            resources.ApplyResources(this._itemBackgroundLabel, "_itemBackgroundLabel");
            this._itemBackgroundLabel.Name = "_itemBackgroundLabel";
            //
            // _displayItemsListBox
            //
            this._displayItemsListBox.Items.AddRange(new object[] {
            resources.GetString("_displayItemsListBox.Items"),
            resources.GetString("_displayItemsListBox.Items1"),
            resources.GetString("_displayItemsListBox.Items2"),
            resources.GetString("_displayItemsListBox.Items3"),
            resources.GetString("_displayItemsListBox.Items4"),
            resources.GetString("_displayItemsListBox.Items5"),
            resources.GetString("_displayItemsListBox.Items6"),
            resources.GetString("_displayItemsListBox.Items7"),
            resources.GetString("_displayItemsListBox.Items8"),
            resources.GetString("_displayItemsListBox.Items9"),
            resources.GetString("_displayItemsListBox.Items10"),
            resources.GetString("_displayItemsListBox.Items11"),
            resources.GetString("_displayItemsListBox.Items12"),
            resources.GetString("_displayItemsListBox.Items13"),
            resources.GetString("_displayItemsListBox.Items14"),
            resources.GetString("_displayItemsListBox.Items15"),
            resources.GetString("_displayItemsListBox.Items16"),
            resources.GetString("_displayItemsListBox.Items17")});
            resources.ApplyResources(this._displayItemsListBox, "_displayItemsListBox");
            this._displayItemsListBox.Name = "_displayItemsListBox";
            this._displayItemsListBox.SelectedIndexChanged += new System.EventHandler(this._displayItemsListBox_SelectedIndexChanged);
            //
            // _displayItemsLabel
            //
            resources.ApplyResources(this._displayItemsLabel, "_displayItemsLabel");
            this._displayItemsLabel.Name = "_displayItemsLabel";
            //
            // _strikeoutCheckBox
            //
            resources.ApplyResources(this._strikeoutCheckBox, "_strikeoutCheckBox");
            this._strikeoutCheckBox.Name = "_strikeoutCheckBox";
            this._strikeoutCheckBox.CheckedChanged += new System.EventHandler(this._strikeoutCheckBox_CheckedChanged);
            //
            // _underlineCheckBox
            //
            resources.ApplyResources(this._underlineCheckBox, "_underlineCheckBox");
            this._underlineCheckBox.Name = "_underlineCheckBox";
            this._underlineCheckBox.CheckedChanged += new System.EventHandler(this._underlineCheckBox_CheckedChanged);
            //
            // _italicCheckBox
            //
            resources.ApplyResources(this._italicCheckBox, "_italicCheckBox");
            this._italicCheckBox.Name = "_italicCheckBox";
            this._italicCheckBox.CheckedChanged += new System.EventHandler(this._italicCheckBox_CheckedChanged);
            //
            // _boldCheckBox
            //
            resources.ApplyResources(this._boldCheckBox, "_boldCheckBox");
            this._boldCheckBox.Name = "_boldCheckBox";
            this._boldCheckBox.CheckedChanged += new System.EventHandler(this._boldCheckBox_CheckedChanged);
            //
            // _itemForegroundColorPicker
            //
            this._itemForegroundColorPicker.Color = System.Drawing.Color.Black;
            resources.ApplyResources(this._itemForegroundColorPicker, "_itemForegroundColorPicker");
            this._itemForegroundColorPicker.Name = "_itemForegroundColorPicker";
            this._itemForegroundColorPicker.SelectedNamedColor = null;
            this._itemForegroundColorPicker.SelectedColorChanged += new System.EventHandler(this._itemForegroundColorPicker_SelectedColorChanged);
            //
            // _itemForegroundLabel
            //
            resources.ApplyResources(this._itemForegroundLabel, "_itemForegroundLabel");
            this._itemForegroundLabel.Name = "_itemForegroundLabel";
            //
            // _itemFontStyleLabel
            //
            resources.ApplyResources(this._itemFontStyleLabel, "_itemFontStyleLabel");
            this._itemFontStyleLabel.Name = "_itemFontStyleLabel";
            //
            // SyntaxHighlightingOptionControl
            //
            this.Controls.Add(this._sampleLabel2);
            this.Controls.Add(this._sampleLabel);
            this.Controls.Add(this._itemBackgroundColorPicker);
            this.Controls.Add(this._itemBackgroundLabel);
            this.Controls.Add(this._displayItemsListBox);
            this.Controls.Add(this._displayItemsLabel);
            this.Controls.Add(this._strikeoutCheckBox);
            this.Controls.Add(this._underlineCheckBox);
            this.Controls.Add(this._italicCheckBox);
            this.Controls.Add(this._boldCheckBox);
            this.Controls.Add(this._itemForegroundColorPicker);
            this.Controls.Add(this._itemForegroundLabel);
            this.Controls.Add(this._itemFontStyleLabel);
            resources.ApplyResources(this, "$this");
            this.Name = "SyntaxHighlightingOptionControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
		#endregion

		/// <summary>
		/// Index of selecetd display item changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _displayItemsListBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Loads the newly selected category into the controls. SelectedIndex already holds the
			// new value here, so any write-backs raised during the load go to the new category.
			UpdateDisplayItemControls(_displayItemsListBox.SelectedIndex);
		}

		/// <summary>
		/// Selected color in color picker for foreground changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _itemForegroundColorPicker_SelectedColorChanged(object sender, System.EventArgs e)
		{
			// A foreground change stores all six control values under the selected category, not
			// only the new color.
			ChangeDisplayItem(_displayItemsListBox.SelectedIndex);
		}

		/// <summary>
		/// Selected color in color picker for background changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _itemBackgroundColorPicker_SelectedColorChanged(object sender, System.EventArgs e)
		{
			// Follows the same path as the foreground picker. The sender is not used, because
			// ChangeDisplayItem rereads every control.
			ChangeDisplayItem(_displayItemsListBox.SelectedIndex);
		}

		/// <summary>
		/// Index of selected check box to display native font style bold changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _boldCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// Each style box triggers a full store for the selected category, including both
			// colors.
			ChangeDisplayItem(_displayItemsListBox.SelectedIndex);
		}

		/// <summary>
		/// Index of selected check box to display native font style italic changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _italicCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// Follows the same store path as the bold box. During a load it fires only when the
			// italic flag differs from the previous category.
			ChangeDisplayItem(_displayItemsListBox.SelectedIndex);
		}

		/// <summary>
		/// Index of selected check box to display native font style underlined changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _underlineCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// Follows the same store path as the other style boxes, refreshing the preview with
			// the combined style.
			ChangeDisplayItem(_displayItemsListBox.SelectedIndex);
		}

		/// <summary>
		/// Index of selected check box to display native font style strikeout changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _strikeoutCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// Strikeout is the last box UpdateDisplayItemControls sets. When its event is raised
			// during a load, it therefore carries the complete loaded style.
			ChangeDisplayItem(_displayItemsListBox.SelectedIndex);
		}
	}
}
