/*
 * Options page for the text editor settings, spread over four tab pages: editing, text area,
 * margin and monitoring. OnLoad copies each value from the static OptionsHelper settings into its
 * control, and Save copies them back. Enums and combo box positions are translated by paired
 * helpers, one per setting, built on the index constants below. Change handlers keep dependent
 * controls enabled or disabled through UpdateControlStates and refresh the monitoring previews
 * through UpdateMonitoringSample. The two font buttons are the exception: they write to
 * OptionsHelper as soon as the font dialog closes with OK, and Save never touches fonts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Data;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.IECTextEditor
{
	/// <summary>
	/// Defines a user control used as main text editor options page.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_dlg_options_text_editor.htm")]
	[AssociatedOnlineHelpTopic("core.Frame.Preferences.Options.chm::/Options_Text_editor.htm")]
	public class OptionControl : UserControl
	{
		/// <summary>
		/// Holds the four pages in the order editing, text area, margin, monitoring, so index 0 is
		/// the editing page and index 1 the text area page.
		/// </summary>
		private TabControl _tabControl;
		private TabPage _editingTabPage;
		private Label _undoCountLabel;
		private NumericUpDown _undoCountUpDown;
		private Label _foldingLabel;
		private ComboBox _foldingComboBox;
		private Label _wrapLabel;
		private ComboBox _wrapComboBox;
		private Label _maxLineLengthLabel;
		private NumericUpDown _maxLineLengthUpDown;
		private Label _tabSizeLabel;
		private NumericUpDown _tabSizeUpDown;
		private Label _indentSizeLabel;
		private NumericUpDown _indentSizeUpDown;
		private CheckBox _keepTabsCheckBox;
		private TabPage _marginTabPage;
		private CheckBox _marginLineNumbersCheckBox;
		private Label _marginForegroundColorLabel;
		private ElreVia.Controls.Controls.ColorPicker _marginForegroundColorPicker;
		private ElreVia.Controls.Controls.ColorPicker _marginBackgroundColorPicker;
		private Label _marginBackgroundColorLabel;
		private CheckBox _marginHighlightCurrentLineCheckBox;
		private ElreVia.Controls.Controls.ColorPicker _marginHighlightColorPicker;
		private CheckBox _marginBracketHighlightCheckBox;
		private ElreVia.Controls.Controls.ColorPicker _marginBracketHighlightColorPicker;
		private Label _marginFocusBorderColorLabel;
		private ElreVia.Controls.Controls.ColorPicker _marginFocusBorderColorPicker;
		private ElreVia.Controls.Controls.ColorPicker _marginNoFocusBorderColorPicker;
		private Label _marginNoFocusBorderColorLabel;
		private Label _mouseActionsLabel;
		private Label _marginClickActionLabel;
		private Label _marginShiftClickActionLabel;
		private Label _marginControlClickActionLabel;
		private Label _marginAltClickActionLabel;
		private ComboBox _marginClickActionComboBox;
		private ComboBox _marginShiftClickActionComboBox;
		private ComboBox _marginControlClickActionComboBox;
		private ComboBox _marginAltClickActionComboBox;
		private Label _marginFontLabel;
		private Button _marginFontButton;
		private TabPage _textAreaTabPage;
		private Button _fontButton;
		private Label _fontLabel;
		private CheckBox _lineHighlightCheckBox;
		private ElreVia.Controls.Controls.ColorPicker _lineHighlightColorPicker;
		private CheckBox _bracketHighlightCheckBox;
		private ElreVia.Controls.Controls.ColorPicker _bracketHighlightColorPicker;
		private CheckBox _eolMarkersCheckBox;
		private ElreVia.Controls.Controls.ColorPicker _eolMarkerColorPicker;
		private CheckBox _wrapGuideCheckBox;
		private ElreVia.Controls.Controls.ColorPicker _wrapGuideColorPicker;
		private Label _caretColorLabel;
		private ElreVia.Controls.Controls.ColorPicker _caretColorPicker;
		private Label _selectionColorLabel;
		private ElreVia.Controls.Controls.ColorPicker _selectionColorPicker;
		private Label _foldLineForegroundColorLabel;
		private ElreVia.Controls.Controls.ColorPicker _foldLineForegroundColorPicker;
		private Label _foldLineBackgroundColorLabel;
		private ElreVia.Controls.Controls.ColorPicker _foldLineBackgroundColorPicker;
		private FontDialog _fontDialog;
		private Label _autoIndentLabel;
		private ComboBox _autoIndentComboBox;
		private Label _maxLineLengthExplanationLabel;
		private TabPage _monitoringTabPage;
		private CheckBox _enableInlineMonitoringCheckBox;
		private ElreVia.Controls.Controls.ColorPicker _monitoringBackgroundColorPicker;
		private Label _monitoringBackgroundColorLabel;
		private ElreVia.Controls.Controls.ColorPicker _monitoringForegroundColorPicker;
		private Label _monitoringForegroundColorLabel;
		private NumericUpDown _floatPrecisionUpDown;
		private Label _floatPrecisionLabel;
		private Label _floatPrecisionLabel2;
		private Label _stringLengthLabel2;
		private NumericUpDown _stringLengthUpDown;
		private Label _stringLengthLabel;
		private Label _monitoringSampleLabel2;
		private Label _monitoringSampleLabel;
		private ElreVia.Controls.Controls.ColorPicker _flowControlBackgroundColorPicker;
		private Label _flowControlBackgroundColorLabel;
		private ElreVia.Controls.Controls.ColorPicker _flowControlForegroundColorPicker;
		private Label _flowControlForegroundColorLabel;
		private Label _flowControlSampleLabel;
		private Label _flowControlSampleLabel2;
		private Label _inactiveSelectionColorLabel;
		private ElreVia.Controls.Controls.ColorPicker _inactiveSelectionColorPicker;
		/// <summary>
		/// Disposed together with this control in Dispose when it is not null.
		/// </summary>
		private System.ComponentModel.Container components;

		/// <summary>
		/// Positions of the three folding entries in _foldingComboBox; they must follow the order
		/// in which the resource strings are added to that list.
		/// </summary>
		private const int FOLDING_NONE = 0;
		private const int FOLDING_INDENT = 1;
		private const int FOLDING_EXPLICIT = 2;

		/// <summary>
		/// Positions of the three wrap entries in _wrapComboBox; UpdateControlStates also compares
		/// against WRAP_NONE to enable the line length controls.
		/// </summary>
		private const int WRAP_NONE = 0;
		private const int WRAP_SOFT = 1;
		private const int WRAP_HARD = 2;

		/// <summary>
		/// Positions of the four auto-indent entries in _autoIndentComboBox, in the order the
		/// resource strings are added.
		/// </summary>
		private const int AUTOINDENT_NONE = 0;
		private const int AUTOINDENT_BLOCK = 1;
		private const int AUTOINDENT_SMART = 2;
		private const int AUTOINDENT_SMARTWITHCODECOMPLETION = 3;

		/// <summary>
		/// Positions of the four entries shared by all four margin click action combo boxes, which
		/// are filled in the same order.
		/// </summary>
		private const int CLICKACTION_NONE = 0;
		private const int CLICKACTION_SELECTFOLD = 1;
		private const int CLICKACTION_TOGGLEFOLD = 2;
		private const int CLICKACTION_TOGGLEFOLDFULLY = 3;

		/// <summary>
		/// Constructs a new <see cref="OptionControl"/> instance.
		/// </summary>
		public OptionControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Stores the configured option values.
		/// </summary>
		/// <param name="stMessage">An error message in case of failure.</param>
		/// <param name="failedControl">The option control whose value is not valid.</param>
		/// <returns><b>true</b> if the options was stored successfully; <b>false</b> otherwise.</returns>
		public bool Save(ref string stMessage, ref Control failedControl)
		{
			// NumericUpDown.Value is a decimal and the cast truncates it; the designer limits keep
			// the undo count between 1 and 1000.
			OptionsHelper.UndoCount = (int)_undoCountUpDown.Value;
			// A SelectedIndex of -1, meaning nothing is selected, falls to the default case and is
			// saved as Folding.None; IndexToWrap treats -1 the same way.
			OptionsHelper.Folding = IndexToFolding(_foldingComboBox.SelectedIndex);
			OptionsHelper.Wrap = IndexToWrap(_wrapComboBox.SelectedIndex);
			OptionsHelper.MaxLineLength = (int)_maxLineLengthUpDown.Value;
			OptionsHelper.TabSize = (int)_tabSizeUpDown.Value;
			OptionsHelper.IndentSize = (int)_indentSizeUpDown.Value;
			// The check box and the stored flag have opposite meanings: checking "keep tabs" saves
			// NoTabs as false.
			OptionsHelper.NoTabs = !_keepTabsCheckBox.Checked;
			// Unlike the other mappings, an index of -1 here is saved as
			// AutoIndent.SmartWithCodeCompletion, because that value is the default branch.
			OptionsHelper.AutoIndent = IndexToAutoIndent(_autoIndentComboBox.SelectedIndex);

			// Each color is saved even while its picker is disabled because its check box is
			// cleared, so the color survives turning the feature off and on again.
			OptionsHelper.LineHighlight = _lineHighlightCheckBox.Checked;
			OptionsHelper.LineHighlightColor = _lineHighlightColorPicker.Color;
			OptionsHelper.BracketHighlight = _bracketHighlightCheckBox.Checked;
			OptionsHelper.BracketHighlightColor = _bracketHighlightColorPicker.Color;
			OptionsHelper.EolMarkers = _eolMarkersCheckBox.Checked;
			OptionsHelper.EolMarkerColor = _eolMarkerColorPicker.Color;
			OptionsHelper.WrapGuide = _wrapGuideCheckBox.Checked;
			OptionsHelper.WrapGuideColor = _wrapGuideColorPicker.Color;
			OptionsHelper.CaretColor = _caretColorPicker.Color;
			OptionsHelper.SelectionColor = _selectionColorPicker.Color;
			OptionsHelper.InactiveSelectionColor = _inactiveSelectionColorPicker.Color;
			OptionsHelper.FoldLineForegroundColor = _foldLineForegroundColorPicker.Color;
			OptionsHelper.FoldLineBackgroundColor = _foldLineBackgroundColorPicker.Color;

			OptionsHelper.MarginLineNumbers = _marginLineNumbersCheckBox.Checked;
			OptionsHelper.MarginForegroundColor = _marginForegroundColorPicker.Color;
			OptionsHelper.MarginBackgroundColor = _marginBackgroundColorPicker.Color;
			OptionsHelper.MarginHighlightCurrentLine = _marginHighlightCurrentLineCheckBox.Checked;
			OptionsHelper.MarginHighlightColor = _marginHighlightColorPicker.Color;
			OptionsHelper.MarginBracketHighlight = _marginBracketHighlightCheckBox.Checked;
			OptionsHelper.MarginBracketHighlightColor = _marginBracketHighlightColorPicker.Color;
			OptionsHelper.MarginFocusBorderColor = _marginFocusBorderColorPicker.Color;
			OptionsHelper.MarginNoFocusBorderColor = _marginNoFocusBorderColorPicker.Color;
			// The same index mapping is applied to all four modifier combinations, and each is
			// stored separately, e.g. Shift+click and Alt+click can hold different actions.
			OptionsHelper.MarginClickAction = IndexToClickAction(_marginClickActionComboBox.SelectedIndex);
			OptionsHelper.MarginShiftClickAction = IndexToClickAction(_marginShiftClickActionComboBox.SelectedIndex);
			OptionsHelper.MarginControlClickAction = IndexToClickAction(_marginControlClickActionComboBox.SelectedIndex);
			OptionsHelper.MarginAltClickAction = IndexToClickAction(_marginAltClickActionComboBox.SelectedIndex);

			OptionsHelper.EnableInlineMonitoring = _enableInlineMonitoringCheckBox.Checked;
			OptionsHelper.MonitoringForegroundColor = _monitoringForegroundColorPicker.Color;
			OptionsHelper.MonitoringBackgroundColor = _monitoringBackgroundColorPicker.Color;
			OptionsHelper.FlowControlForegroundColor = _flowControlForegroundColorPicker.Color;
			OptionsHelper.FlowControlBackgroundColor = _flowControlBackgroundColorPicker.Color;
			// The designer ranges bound these values to 1–20 for the float precision and 1–80 for
			// the string length.
			OptionsHelper.MonitoringFloatPrecision = (int)_floatPrecisionUpDown.Value;
			OptionsHelper.MonitoringStringLength = (int)_stringLengthUpDown.Value;

			// The method validates nothing, leaves stMessage and failedControl unchanged, and
			// reports success for every input.
			return true;
		}

		/// <inheritdoc />
		protected override void Dispose(bool disposing)
		{
			// components is disposed only on an explicit Dispose call, not when running from a
			// finalizer.
			if (disposing && components != null)
				components.Dispose();
			
			base.Dispose(disposing);
		}

		/// <inheritdoc />
		protected override void OnLoad(EventArgs e)
		{
			// The base call comes first, so handlers of the Load event run before the controls are
			// filled from the stored settings.
			base.OnLoad(e);

            // Assigning a NumericUpDown value outside its Minimum..Maximum throws
            // ArgumentOutOfRangeException, so each stored number must lie within the designer
            // range, e.g. an undo count of 0 fails against the minimum of 1.
            _undoCountUpDown.Value = OptionsHelper.UndoCount;
			// Setting SelectedIndex on the wrap combo box, and Checked on the check boxes below,
			// raises their change events, which call UpdateControlStates while other controls may
			// not be filled yet.
			_foldingComboBox.SelectedIndex = FoldingToIndex(OptionsHelper.Folding);
			_wrapComboBox.SelectedIndex = WrapToIndex(OptionsHelper.Wrap);
			_maxLineLengthUpDown.Value = OptionsHelper.MaxLineLength;
			_tabSizeUpDown.Value = OptionsHelper.TabSize;
			_indentSizeUpDown.Value = OptionsHelper.IndentSize;
			// This is the inverse of Save: NoTabs = true shows the "keep tabs" box as cleared.
			_keepTabsCheckBox.Checked = !OptionsHelper.NoTabs;
			// AutoIndentToIndex puts SmartWithCodeCompletion and any unlisted value at position 3.
			_autoIndentComboBox.SelectedIndex = AutoIndentToIndex(OptionsHelper.AutoIndent);

			_lineHighlightCheckBox.Checked = OptionsHelper.LineHighlight;
			_lineHighlightColorPicker.Color = OptionsHelper.LineHighlightColor;
			_bracketHighlightCheckBox.Checked = OptionsHelper.BracketHighlight;
			_bracketHighlightColorPicker.Color = OptionsHelper.BracketHighlightColor;
			_eolMarkersCheckBox.Checked = OptionsHelper.EolMarkers;
			_eolMarkerColorPicker.Color = OptionsHelper.EolMarkerColor;
			_wrapGuideCheckBox.Checked = OptionsHelper.WrapGuide;
			_wrapGuideColorPicker.Color = OptionsHelper.WrapGuideColor;
			_caretColorPicker.Color = OptionsHelper.CaretColor;
			_selectionColorPicker.Color = OptionsHelper.SelectionColor;
			_inactiveSelectionColorPicker.Color = OptionsHelper.InactiveSelectionColor;
			_foldLineForegroundColorPicker.Color = OptionsHelper.FoldLineForegroundColor;
			_foldLineBackgroundColorPicker.Color = OptionsHelper.FoldLineBackgroundColor;
			// The text area font is stored as a name and size only, so the button always shows it
			// in regular style. The margin font further down includes its stored style.
			_fontButton.Font = CombineFont(OptionsHelper.Font, OptionsHelper.FontSize, FontStyle.Regular);

			_marginLineNumbersCheckBox.Checked = OptionsHelper.MarginLineNumbers;
			_marginForegroundColorPicker.Color = OptionsHelper.MarginForegroundColor;
			_marginBackgroundColorPicker.Color = OptionsHelper.MarginBackgroundColor;
			_marginHighlightCurrentLineCheckBox.Checked = OptionsHelper.MarginHighlightCurrentLine;
			_marginHighlightColorPicker.Color = OptionsHelper.MarginHighlightColor;
			_marginBracketHighlightCheckBox.Checked = OptionsHelper.MarginBracketHighlight;
			_marginBracketHighlightColorPicker.Color = OptionsHelper.MarginBracketHighlightColor;
			_marginFocusBorderColorPicker.Color = OptionsHelper.MarginFocusBorderColor;
			_marginNoFocusBorderColorPicker.Color = OptionsHelper.MarginNoFocusBorderColor;
			_marginClickActionComboBox.SelectedIndex = ClickActionToIndex(OptionsHelper.MarginClickAction);
			_marginShiftClickActionComboBox.SelectedIndex = ClickActionToIndex(OptionsHelper.MarginShiftClickAction);
			_marginControlClickActionComboBox.SelectedIndex = ClickActionToIndex(OptionsHelper.MarginControlClickAction);
			_marginAltClickActionComboBox.SelectedIndex = ClickActionToIndex(OptionsHelper.MarginAltClickAction);
			_marginFontButton.Font = CombineFont(OptionsHelper.MarginFont, OptionsHelper.MarginFontSize, OptionsHelper.MarginFontStyle);

			_enableInlineMonitoringCheckBox.Checked = OptionsHelper.EnableInlineMonitoring;
			_monitoringForegroundColorPicker.Color = OptionsHelper.MonitoringForegroundColor;
			_monitoringBackgroundColorPicker.Color = OptionsHelper.MonitoringBackgroundColor;
			_flowControlForegroundColorPicker.Color = OptionsHelper.FlowControlForegroundColor;
			_flowControlBackgroundColorPicker.Color = OptionsHelper.FlowControlBackgroundColor;
			_floatPrecisionUpDown.Value = OptionsHelper.MonitoringFloatPrecision;
			_stringLengthUpDown.Value = OptionsHelper.MonitoringStringLength;

			// Needed because the change events fire only when a value actually differs. If a check
			// box was already cleared, no CheckedChanged fires, and its picker would keep its
			// enabled state from the designer.
			UpdateControlStates();

			// Showing index 1 and then index 0 makes the text area page the selected page once
			// during load and leaves the editing page visible at the end.
			_tabControl.SelectedIndex = 1;
			_tabControl.SelectedIndex = 0;
		}

		/// <summary>
		/// Unlisted Folding values map to position 0, the "none" entry.
		/// </summary>
		private int FoldingToIndex(Folding folding)
		{
			switch (folding)
			{
				case Folding.None:
					return FOLDING_NONE;
				case Folding.Indent:
					return FOLDING_INDENT;
				case Folding.Explicit:
					return FOLDING_EXPLICIT;
				default:
					return FOLDING_NONE;
			}
		}

		/// <summary>
		/// Turns a list position back into a Folding value; any position other than 0–2 gives
		/// Folding.None.
		/// </summary>
		private Folding IndexToFolding(int nIndex)
		{
			switch (nIndex)
			{
				case FOLDING_NONE:
					return Folding.None;
				case FOLDING_INDENT:
					return Folding.Indent;
				case FOLDING_EXPLICIT:
					return Folding.Explicit;
				default:
					return Folding.None;
			}
		}
		
		/// <summary>
		/// Unlisted Wrap values map to position 0, the "none" entry.
		/// </summary>
		private int WrapToIndex(Wrap wrap)
		{
			switch (wrap)
			{
				case Wrap.None:
					return WRAP_NONE;
				case Wrap.Soft:
					return WRAP_SOFT;
				case Wrap.Hard:
					return WRAP_HARD;
				default:
					return WRAP_NONE;
			}
		}
		
		/// <summary>
		/// Any position other than 0–2, including -1, gives Wrap.None.
		/// </summary>
		private Wrap IndexToWrap(int nIndex)
		{
			switch (nIndex)
			{
				case WRAP_NONE:
					return Wrap.None;
				case WRAP_SOFT:
					return Wrap.Soft;
				case WRAP_HARD:
					return Wrap.Hard;
				default:
					return Wrap.None;
			}
		}
		
		/// <summary>
		/// The default branch covers SmartWithCodeCompletion and every unlisted value, so both end
		/// up at position 3 rather than at "none".
		/// </summary>
		private int AutoIndentToIndex(AutoIndent indent)
		{
			switch (indent)
			{
				case AutoIndent.None:
					return AUTOINDENT_NONE;
				case AutoIndent.Block:
					return AUTOINDENT_BLOCK;
				case AutoIndent.Smart:
					return AUTOINDENT_SMART;
				default:
                    return AUTOINDENT_SMARTWITHCODECOMPLETION;
			}
		}
		
		/// <summary>
		/// Positions 0–2 map directly; any other position, e.g. -1 or 4, gives
		/// SmartWithCodeCompletion.
		/// </summary>
		private AutoIndent IndexToAutoIndent(int nIndex)
		{
			switch (nIndex)
			{
				case AUTOINDENT_NONE:
					return AutoIndent.None;
				case AUTOINDENT_BLOCK:
					return AutoIndent.Block;
				case AUTOINDENT_SMART:
					return AutoIndent.Smart;
				default:
                    return AutoIndent.SmartWithCodeCompletion;
			}
		}

		/// <summary>
		/// Unlisted ClickAction values map to position 0, the "none" entry.
		/// </summary>
		private int ClickActionToIndex(ClickAction clickAction)
		{
			switch (clickAction)
			{
				case ClickAction.None:
					return CLICKACTION_NONE;
				case ClickAction.SelectFold:
					return CLICKACTION_SELECTFOLD;
				case ClickAction.ToggleFold:
					return CLICKACTION_TOGGLEFOLD;
				case ClickAction.ToggleFoldFully:
					return CLICKACTION_TOGGLEFOLDFULLY;
				default:
					return CLICKACTION_NONE;
			}
		}

		/// <summary>
		/// Any position outside 0–3 gives ClickAction.None.
		/// </summary>
		private ClickAction IndexToClickAction(int nIndex)
		{
			switch (nIndex)
			{
				case CLICKACTION_NONE:
					return ClickAction.None;
				case CLICKACTION_SELECTFOLD:
					return ClickAction.SelectFold;
				case CLICKACTION_TOGGLEFOLD:
					return ClickAction.ToggleFold;
				case CLICKACTION_TOGGLEFOLDFULLY:
					return ClickAction.ToggleFoldFully;
				default:
					return ClickAction.None;
			}
		}

		/// <summary>
		/// Builds a new Font instance on every call from the separate name, size and style that
		/// OptionsHelper stores.
		/// </summary>
		private Font CombineFont(string stFontName, float fFontSize, FontStyle fontStyle)
		{
			return new Font(stFontName, fFontSize, fontStyle);
		}

		/// <summary>
		/// The reverse of CombineFont: splits a font from the dialog into the three parts
		/// OptionsHelper stores.
		/// </summary>
		private void SplitFont(Font font, out string stFontName, out float fFontSize, out FontStyle fontStyle)
		{
			stFontName = font.Name;
			fFontSize = font.Size;
			fontStyle = font.Style;
		}

		/// <summary>
		/// Refreshes both preview labels from the current picker colors. They use a generic sans
		/// serif face at three quarters of the editor font size, e.g. a 12 pt editor font gives 9
		/// pt samples.
		/// </summary>
		private void UpdateMonitoringSample()
		{
			// Reads the pickers rather than OptionsHelper, so the preview shows colors that are
			// not saved yet.
			_monitoringSampleLabel2.ForeColor = _monitoringForegroundColorPicker.Color;
			_monitoringSampleLabel2.BackColor = _monitoringBackgroundColorPicker.Color;
			_monitoringSampleLabel2.Font = CombineFont(FontFamily.GenericSansSerif.Name, 0.75f * OptionsHelper.FontSize, FontStyle.Regular);
			_flowControlSampleLabel2.ForeColor = _flowControlForegroundColorPicker.Color;
			_flowControlSampleLabel2.BackColor = _flowControlBackgroundColorPicker.Color;
			_flowControlSampleLabel2.Font = CombineFont(FontFamily.GenericSansSerif.Name, 0.75f * OptionsHelper.FontSize, FontStyle.Regular);
		}

		/// <summary>
		/// Derives every enabled state from the current check box and combo box values, so it can
		/// be called any number of times and in any order.
		/// </summary>
		private void UpdateControlStates()
		{
			// Only the "none" position disables the line length controls; a SelectedIndex of -1
			// differs from WRAP_NONE and leaves them enabled.
			_maxLineLengthLabel.Enabled = (_wrapComboBox.SelectedIndex != WRAP_NONE);
			_maxLineLengthUpDown.Enabled = (_wrapComboBox.SelectedIndex != WRAP_NONE);
			// Each color picker follows its own feature check box, while the labels on these pages
			// stay enabled.
			_lineHighlightColorPicker.Enabled = _lineHighlightCheckBox.Checked;
			_bracketHighlightColorPicker.Enabled = _bracketHighlightCheckBox.Checked;
			_eolMarkerColorPicker.Enabled = _eolMarkersCheckBox.Checked;
			_wrapGuideColorPicker.Enabled = _wrapGuideCheckBox.Checked;
			_marginHighlightColorPicker.Enabled = _marginHighlightCurrentLineCheckBox.Checked;
			_marginBracketHighlightColorPicker.Enabled = _marginBracketHighlightCheckBox.Checked;

			// Every control on the monitoring page except the enabling check box follows that
			// check box, sample labels included.
			_monitoringForegroundColorLabel.Enabled = _enableInlineMonitoringCheckBox.Checked;
			_monitoringForegroundColorPicker.Enabled = _enableInlineMonitoringCheckBox.Checked;
			_monitoringBackgroundColorLabel.Enabled = _enableInlineMonitoringCheckBox.Checked;
			_monitoringBackgroundColorPicker.Enabled = _enableInlineMonitoringCheckBox.Checked;
			_flowControlForegroundColorLabel.Enabled = _enableInlineMonitoringCheckBox.Checked;
			_flowControlForegroundColorPicker.Enabled = _enableInlineMonitoringCheckBox.Checked;
			_flowControlBackgroundColorLabel.Enabled = _enableInlineMonitoringCheckBox.Checked;
			_flowControlBackgroundColorPicker.Enabled = _enableInlineMonitoringCheckBox.Checked;
			_floatPrecisionLabel.Enabled = _enableInlineMonitoringCheckBox.Checked;
			_floatPrecisionLabel2.Enabled = _enableInlineMonitoringCheckBox.Checked;
			_floatPrecisionUpDown.Enabled = _enableInlineMonitoringCheckBox.Checked;
			_stringLengthLabel.Enabled = _enableInlineMonitoringCheckBox.Checked;
			_stringLengthLabel2.Enabled = _enableInlineMonitoringCheckBox.Checked;
			_stringLengthUpDown.Enabled = _enableInlineMonitoringCheckBox.Checked;
			_monitoringSampleLabel.Enabled = _enableInlineMonitoringCheckBox.Checked;
			_monitoringSampleLabel2.Enabled = _enableInlineMonitoringCheckBox.Checked;
			_flowControlSampleLabel.Enabled = _enableInlineMonitoringCheckBox.Checked;
			_flowControlSampleLabel2.Enabled = _enableInlineMonitoringCheckBox.Checked;
		}

		#region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionControl));
			this._tabControl = new System.Windows.Forms.TabControl();
			this._editingTabPage = new System.Windows.Forms.TabPage();
			this._maxLineLengthExplanationLabel = new System.Windows.Forms.Label();
			this._autoIndentComboBox = new System.Windows.Forms.ComboBox();
			this._autoIndentLabel = new System.Windows.Forms.Label();
			this._keepTabsCheckBox = new System.Windows.Forms.CheckBox();
			this._indentSizeUpDown = new System.Windows.Forms.NumericUpDown();
			this._indentSizeLabel = new System.Windows.Forms.Label();
			this._tabSizeUpDown = new System.Windows.Forms.NumericUpDown();
			this._tabSizeLabel = new System.Windows.Forms.Label();
			this._maxLineLengthUpDown = new System.Windows.Forms.NumericUpDown();
			this._maxLineLengthLabel = new System.Windows.Forms.Label();
			this._wrapComboBox = new System.Windows.Forms.ComboBox();
			this._wrapLabel = new System.Windows.Forms.Label();
			this._foldingComboBox = new System.Windows.Forms.ComboBox();
			this._foldingLabel = new System.Windows.Forms.Label();
			this._undoCountUpDown = new System.Windows.Forms.NumericUpDown();
			this._undoCountLabel = new System.Windows.Forms.Label();
			this._textAreaTabPage = new System.Windows.Forms.TabPage();
			this._foldLineBackgroundColorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this._foldLineBackgroundColorLabel = new System.Windows.Forms.Label();
			this._foldLineForegroundColorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this._foldLineForegroundColorLabel = new System.Windows.Forms.Label();
			this._selectionColorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this._selectionColorLabel = new System.Windows.Forms.Label();
			this._caretColorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this._caretColorLabel = new System.Windows.Forms.Label();
			this._wrapGuideColorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this._wrapGuideCheckBox = new System.Windows.Forms.CheckBox();
			this._eolMarkerColorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this._eolMarkersCheckBox = new System.Windows.Forms.CheckBox();
			this._bracketHighlightCheckBox = new System.Windows.Forms.CheckBox();
			this._bracketHighlightColorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this._lineHighlightCheckBox = new System.Windows.Forms.CheckBox();
			this._fontButton = new System.Windows.Forms.Button();
			this._fontLabel = new System.Windows.Forms.Label();
			this._lineHighlightColorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this._marginTabPage = new System.Windows.Forms.TabPage();
			this._marginFontButton = new System.Windows.Forms.Button();
			this._marginFontLabel = new System.Windows.Forms.Label();
			this._marginAltClickActionComboBox = new System.Windows.Forms.ComboBox();
			this._marginControlClickActionComboBox = new System.Windows.Forms.ComboBox();
			this._marginShiftClickActionComboBox = new System.Windows.Forms.ComboBox();
			this._marginClickActionComboBox = new System.Windows.Forms.ComboBox();
			this._marginAltClickActionLabel = new System.Windows.Forms.Label();
			this._marginControlClickActionLabel = new System.Windows.Forms.Label();
			this._marginShiftClickActionLabel = new System.Windows.Forms.Label();
			this._marginClickActionLabel = new System.Windows.Forms.Label();
			this._mouseActionsLabel = new System.Windows.Forms.Label();
			this._marginNoFocusBorderColorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this._marginNoFocusBorderColorLabel = new System.Windows.Forms.Label();
			this._marginFocusBorderColorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this._marginFocusBorderColorLabel = new System.Windows.Forms.Label();
			this._marginBracketHighlightColorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this._marginBracketHighlightCheckBox = new System.Windows.Forms.CheckBox();
			this._marginHighlightColorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this._marginHighlightCurrentLineCheckBox = new System.Windows.Forms.CheckBox();
			this._marginBackgroundColorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this._marginBackgroundColorLabel = new System.Windows.Forms.Label();
			this._marginForegroundColorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this._marginForegroundColorLabel = new System.Windows.Forms.Label();
			this._marginLineNumbersCheckBox = new System.Windows.Forms.CheckBox();
			this._monitoringTabPage = new System.Windows.Forms.TabPage();
			this._flowControlSampleLabel2 = new System.Windows.Forms.Label();
			this._flowControlBackgroundColorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this._flowControlBackgroundColorLabel = new System.Windows.Forms.Label();
			this._flowControlForegroundColorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this._flowControlForegroundColorLabel = new System.Windows.Forms.Label();
			this._monitoringSampleLabel2 = new System.Windows.Forms.Label();
			this._monitoringSampleLabel = new System.Windows.Forms.Label();
			this._stringLengthLabel2 = new System.Windows.Forms.Label();
			this._stringLengthUpDown = new System.Windows.Forms.NumericUpDown();
			this._stringLengthLabel = new System.Windows.Forms.Label();
			this._floatPrecisionLabel2 = new System.Windows.Forms.Label();
			this._floatPrecisionUpDown = new System.Windows.Forms.NumericUpDown();
			this._floatPrecisionLabel = new System.Windows.Forms.Label();
			this._monitoringBackgroundColorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this._monitoringBackgroundColorLabel = new System.Windows.Forms.Label();
			this._monitoringForegroundColorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this._monitoringForegroundColorLabel = new System.Windows.Forms.Label();
			this._enableInlineMonitoringCheckBox = new System.Windows.Forms.CheckBox();
			this._flowControlSampleLabel = new System.Windows.Forms.Label();
			this._fontDialog = new System.Windows.Forms.FontDialog();
			this._inactiveSelectionColorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this._inactiveSelectionColorLabel = new System.Windows.Forms.Label();
			this._tabControl.SuspendLayout();
			this._editingTabPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._indentSizeUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._tabSizeUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._maxLineLengthUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._undoCountUpDown)).BeginInit();
			this._textAreaTabPage.SuspendLayout();
			this._marginTabPage.SuspendLayout();
			this._monitoringTabPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._stringLengthUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._floatPrecisionUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// _tabControl
			// 
			this._tabControl.Controls.Add(this._editingTabPage);
			this._tabControl.Controls.Add(this._textAreaTabPage);
			this._tabControl.Controls.Add(this._marginTabPage);
			this._tabControl.Controls.Add(this._monitoringTabPage);
			resources.ApplyResources(this._tabControl, "_tabControl");
			this._tabControl.Name = "_tabControl";
			this._tabControl.SelectedIndex = 0;
			// 
			// _editingTabPage
			// 
			this._editingTabPage.Controls.Add(this._maxLineLengthExplanationLabel);
			this._editingTabPage.Controls.Add(this._autoIndentComboBox);
			this._editingTabPage.Controls.Add(this._autoIndentLabel);
			this._editingTabPage.Controls.Add(this._keepTabsCheckBox);
			this._editingTabPage.Controls.Add(this._indentSizeUpDown);
			this._editingTabPage.Controls.Add(this._indentSizeLabel);
			this._editingTabPage.Controls.Add(this._tabSizeUpDown);
			this._editingTabPage.Controls.Add(this._tabSizeLabel);
			this._editingTabPage.Controls.Add(this._maxLineLengthUpDown);
			this._editingTabPage.Controls.Add(this._maxLineLengthLabel);
			this._editingTabPage.Controls.Add(this._wrapComboBox);
			this._editingTabPage.Controls.Add(this._wrapLabel);
			this._editingTabPage.Controls.Add(this._foldingComboBox);
			this._editingTabPage.Controls.Add(this._foldingLabel);
			this._editingTabPage.Controls.Add(this._undoCountUpDown);
			this._editingTabPage.Controls.Add(this._undoCountLabel);
			resources.ApplyResources(this._editingTabPage, "_editingTabPage");
			this._editingTabPage.Name = "_editingTabPage";
			this._editingTabPage.UseVisualStyleBackColor = true;
			// 
			// _maxLineLengthExplanationLabel
			// 
			resources.ApplyResources(this._maxLineLengthExplanationLabel, "_maxLineLengthExplanationLabel");
			this._maxLineLengthExplanationLabel.Name = "_maxLineLengthExplanationLabel";
			// 
			// _autoIndentComboBox
			// 
			this._autoIndentComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._autoIndentComboBox, "_autoIndentComboBox");
			this._autoIndentComboBox.Items.AddRange(new object[] {
            resources.GetString("_autoIndentComboBox.Items"),
            resources.GetString("_autoIndentComboBox.Items1"),
            resources.GetString("_autoIndentComboBox.Items2"),
            resources.GetString("_autoIndentComboBox.Items3")});
			this._autoIndentComboBox.Name = "_autoIndentComboBox";
			// 
			// _autoIndentLabel
			// 
			resources.ApplyResources(this._autoIndentLabel, "_autoIndentLabel");
			this._autoIndentLabel.Name = "_autoIndentLabel";
			// 
			// _keepTabsCheckBox
			// 
			resources.ApplyResources(this._keepTabsCheckBox, "_keepTabsCheckBox");
			this._keepTabsCheckBox.Name = "_keepTabsCheckBox";
			// 
			// _indentSizeUpDown
			// 
			resources.ApplyResources(this._indentSizeUpDown, "_indentSizeUpDown");
			this._indentSizeUpDown.Maximum = new decimal(new int[] {
            16,
            0,
            0,
            0});
			this._indentSizeUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this._indentSizeUpDown.Name = "_indentSizeUpDown";
			this._indentSizeUpDown.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
			// 
			// _indentSizeLabel
			// 
			resources.ApplyResources(this._indentSizeLabel, "_indentSizeLabel");
			this._indentSizeLabel.Name = "_indentSizeLabel";
			// 
			// _tabSizeUpDown
			// 
			resources.ApplyResources(this._tabSizeUpDown, "_tabSizeUpDown");
			this._tabSizeUpDown.Maximum = new decimal(new int[] {
            16,
            0,
            0,
            0});
			this._tabSizeUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this._tabSizeUpDown.Name = "_tabSizeUpDown";
			this._tabSizeUpDown.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
			// 
			// _tabSizeLabel
			// 
			resources.ApplyResources(this._tabSizeLabel, "_tabSizeLabel");
			this._tabSizeLabel.Name = "_tabSizeLabel";
			// 
			// _maxLineLengthUpDown
			// 
			resources.ApplyResources(this._maxLineLengthUpDown, "_maxLineLengthUpDown");
			this._maxLineLengthUpDown.Maximum = new decimal(new int[] {
            240,
            0,
            0,
            0});
			this._maxLineLengthUpDown.Name = "_maxLineLengthUpDown";
			// 
			// _maxLineLengthLabel
			// 
			resources.ApplyResources(this._maxLineLengthLabel, "_maxLineLengthLabel");
			this._maxLineLengthLabel.Name = "_maxLineLengthLabel";
			// 
			// _wrapComboBox
			// 
			this._wrapComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._wrapComboBox, "_wrapComboBox");
			this._wrapComboBox.Items.AddRange(new object[] {
            resources.GetString("_wrapComboBox.Items"),
            resources.GetString("_wrapComboBox.Items1"),
            resources.GetString("_wrapComboBox.Items2")});
			this._wrapComboBox.Name = "_wrapComboBox";
			this._wrapComboBox.SelectedIndexChanged += new System.EventHandler(this._wrapComboBox_SelectedIndexChanged);
			// 
			// _wrapLabel
			// 
			resources.ApplyResources(this._wrapLabel, "_wrapLabel");
			this._wrapLabel.Name = "_wrapLabel";
			// 
			// _foldingComboBox
			// 
			this._foldingComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._foldingComboBox, "_foldingComboBox");
			this._foldingComboBox.Items.AddRange(new object[] {
            resources.GetString("_foldingComboBox.Items"),
            resources.GetString("_foldingComboBox.Items1"),
            resources.GetString("_foldingComboBox.Items2")});
			this._foldingComboBox.Name = "_foldingComboBox";
			// 
			// _foldingLabel
			// 
			resources.ApplyResources(this._foldingLabel, "_foldingLabel");
			this._foldingLabel.Name = "_foldingLabel";
			// 
			// _undoCountUpDown
			// 
			resources.ApplyResources(this._undoCountUpDown, "_undoCountUpDown");
			this._undoCountUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this._undoCountUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this._undoCountUpDown.Name = "_undoCountUpDown";
			this._undoCountUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// _undoCountLabel
			// 
			resources.ApplyResources(this._undoCountLabel, "_undoCountLabel");
			this._undoCountLabel.Name = "_undoCountLabel";
			// 
			// _textAreaTabPage
			// 
			this._textAreaTabPage.Controls.Add(this._inactiveSelectionColorLabel);
			this._textAreaTabPage.Controls.Add(this._inactiveSelectionColorPicker);
			this._textAreaTabPage.Controls.Add(this._foldLineBackgroundColorPicker);
			this._textAreaTabPage.Controls.Add(this._foldLineBackgroundColorLabel);
			this._textAreaTabPage.Controls.Add(this._foldLineForegroundColorPicker);
			this._textAreaTabPage.Controls.Add(this._foldLineForegroundColorLabel);
			this._textAreaTabPage.Controls.Add(this._selectionColorPicker);
			this._textAreaTabPage.Controls.Add(this._selectionColorLabel);
			this._textAreaTabPage.Controls.Add(this._caretColorPicker);
			this._textAreaTabPage.Controls.Add(this._caretColorLabel);
			this._textAreaTabPage.Controls.Add(this._wrapGuideColorPicker);
			this._textAreaTabPage.Controls.Add(this._wrapGuideCheckBox);
			this._textAreaTabPage.Controls.Add(this._eolMarkerColorPicker);
			this._textAreaTabPage.Controls.Add(this._eolMarkersCheckBox);
			this._textAreaTabPage.Controls.Add(this._bracketHighlightCheckBox);
			this._textAreaTabPage.Controls.Add(this._bracketHighlightColorPicker);
			this._textAreaTabPage.Controls.Add(this._lineHighlightCheckBox);
			this._textAreaTabPage.Controls.Add(this._fontButton);
			this._textAreaTabPage.Controls.Add(this._fontLabel);
			this._textAreaTabPage.Controls.Add(this._lineHighlightColorPicker);
			resources.ApplyResources(this._textAreaTabPage, "_textAreaTabPage");
			this._textAreaTabPage.Name = "_textAreaTabPage";
			this._textAreaTabPage.UseVisualStyleBackColor = true;
			// 
			// _foldLineBackgroundColorPicker
			// 
			this._foldLineBackgroundColorPicker.Color = System.Drawing.Color.Black;
			resources.ApplyResources(this._foldLineBackgroundColorPicker, "_foldLineBackgroundColorPicker");
			this._foldLineBackgroundColorPicker.Name = "_foldLineBackgroundColorPicker";
			this._foldLineBackgroundColorPicker.SelectedNamedColor = null;
			// 
			// _foldLineBackgroundColorLabel
			// 
			resources.ApplyResources(this._foldLineBackgroundColorLabel, "_foldLineBackgroundColorLabel");
			this._foldLineBackgroundColorLabel.Name = "_foldLineBackgroundColorLabel";
			// 
			// _foldLineForegroundColorPicker
			// 
			this._foldLineForegroundColorPicker.Color = System.Drawing.Color.Black;
			resources.ApplyResources(this._foldLineForegroundColorPicker, "_foldLineForegroundColorPicker");
			this._foldLineForegroundColorPicker.Name = "_foldLineForegroundColorPicker";
			this._foldLineForegroundColorPicker.SelectedNamedColor = null;
			// 
			// _foldLineForegroundColorLabel
			// 
			resources.ApplyResources(this._foldLineForegroundColorLabel, "_foldLineForegroundColorLabel");
			this._foldLineForegroundColorLabel.Name = "_foldLineForegroundColorLabel";
			// 
			// _selectionColorPicker
			// 
			this._selectionColorPicker.Color = System.Drawing.Color.Black;
			resources.ApplyResources(this._selectionColorPicker, "_selectionColorPicker");
			this._selectionColorPicker.Name = "_selectionColorPicker";
			this._selectionColorPicker.SelectedNamedColor = null;
			// 
			// _selectionColorLabel
			// 
			resources.ApplyResources(this._selectionColorLabel, "_selectionColorLabel");
			this._selectionColorLabel.Name = "_selectionColorLabel";
			// 
			// _caretColorPicker
			// 
			this._caretColorPicker.Color = System.Drawing.Color.Black;
			resources.ApplyResources(this._caretColorPicker, "_caretColorPicker");
			this._caretColorPicker.Name = "_caretColorPicker";
			this._caretColorPicker.SelectedNamedColor = null;
			// 
			// _caretColorLabel
			// 
			resources.ApplyResources(this._caretColorLabel, "_caretColorLabel");
			this._caretColorLabel.Name = "_caretColorLabel";
			// 
			// _wrapGuideColorPicker
			// 
			this._wrapGuideColorPicker.Color = System.Drawing.Color.Black;
			resources.ApplyResources(this._wrapGuideColorPicker, "_wrapGuideColorPicker");
			this._wrapGuideColorPicker.Name = "_wrapGuideColorPicker";
			this._wrapGuideColorPicker.SelectedNamedColor = null;
			// 
			// _wrapGuideCheckBox
			// 
			resources.ApplyResources(this._wrapGuideCheckBox, "_wrapGuideCheckBox");
			this._wrapGuideCheckBox.Name = "_wrapGuideCheckBox";
			this._wrapGuideCheckBox.CheckedChanged += new System.EventHandler(this._wrapGuideCheckBox_CheckedChanged);
			// 
			// _eolMarkerColorPicker
			// 
			this._eolMarkerColorPicker.Color = System.Drawing.Color.Black;
			resources.ApplyResources(this._eolMarkerColorPicker, "_eolMarkerColorPicker");
			this._eolMarkerColorPicker.Name = "_eolMarkerColorPicker";
			this._eolMarkerColorPicker.SelectedNamedColor = null;
			// 
			// _eolMarkersCheckBox
			// 
			resources.ApplyResources(this._eolMarkersCheckBox, "_eolMarkersCheckBox");
			this._eolMarkersCheckBox.Name = "_eolMarkersCheckBox";
			this._eolMarkersCheckBox.CheckedChanged += new System.EventHandler(this._eolMarkersCheckBox_CheckedChanged);
			// 
			// _bracketHighlightCheckBox
			// 
			resources.ApplyResources(this._bracketHighlightCheckBox, "_bracketHighlightCheckBox");
			this._bracketHighlightCheckBox.Name = "_bracketHighlightCheckBox";
			this._bracketHighlightCheckBox.CheckedChanged += new System.EventHandler(this._bracketHighlightCheckBox_CheckedChanged);
			// 
			// _bracketHighlightColorPicker
			// 
			this._bracketHighlightColorPicker.Color = System.Drawing.Color.Black;
			resources.ApplyResources(this._bracketHighlightColorPicker, "_bracketHighlightColorPicker");
			this._bracketHighlightColorPicker.Name = "_bracketHighlightColorPicker";
			this._bracketHighlightColorPicker.SelectedNamedColor = null;
			// 
			// _lineHighlightCheckBox
			// 
			resources.ApplyResources(this._lineHighlightCheckBox, "_lineHighlightCheckBox");
			this._lineHighlightCheckBox.Name = "_lineHighlightCheckBox";
			this._lineHighlightCheckBox.CheckedChanged += new System.EventHandler(this._lineHighlightCheckBox_CheckedChanged);
			// 
			// _fontButton
			// 
			this._fontButton.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this._fontButton, "_fontButton");
			this._fontButton.ForeColor = System.Drawing.Color.Black;
			this._fontButton.Name = "_fontButton";
			this._fontButton.UseVisualStyleBackColor = false;
			this._fontButton.Click += new System.EventHandler(this._fontButton_Click);
			// 
			// _fontLabel
			// 
			resources.ApplyResources(this._fontLabel, "_fontLabel");
			this._fontLabel.Name = "_fontLabel";
			// 
			// _lineHighlightColorPicker
			// 
			this._lineHighlightColorPicker.Color = System.Drawing.Color.Black;
			resources.ApplyResources(this._lineHighlightColorPicker, "_lineHighlightColorPicker");
			this._lineHighlightColorPicker.Name = "_lineHighlightColorPicker";
			this._lineHighlightColorPicker.SelectedNamedColor = null;
			// 
			// _marginTabPage
			// 
			this._marginTabPage.Controls.Add(this._marginFontButton);
			this._marginTabPage.Controls.Add(this._marginFontLabel);
			this._marginTabPage.Controls.Add(this._marginAltClickActionComboBox);
			this._marginTabPage.Controls.Add(this._marginControlClickActionComboBox);
			this._marginTabPage.Controls.Add(this._marginShiftClickActionComboBox);
			this._marginTabPage.Controls.Add(this._marginClickActionComboBox);
			this._marginTabPage.Controls.Add(this._marginAltClickActionLabel);
			this._marginTabPage.Controls.Add(this._marginControlClickActionLabel);
			this._marginTabPage.Controls.Add(this._marginShiftClickActionLabel);
			this._marginTabPage.Controls.Add(this._marginClickActionLabel);
			this._marginTabPage.Controls.Add(this._mouseActionsLabel);
			this._marginTabPage.Controls.Add(this._marginNoFocusBorderColorPicker);
			this._marginTabPage.Controls.Add(this._marginNoFocusBorderColorLabel);
			this._marginTabPage.Controls.Add(this._marginFocusBorderColorPicker);
			this._marginTabPage.Controls.Add(this._marginFocusBorderColorLabel);
			this._marginTabPage.Controls.Add(this._marginBracketHighlightColorPicker);
			this._marginTabPage.Controls.Add(this._marginBracketHighlightCheckBox);
			this._marginTabPage.Controls.Add(this._marginHighlightColorPicker);
			this._marginTabPage.Controls.Add(this._marginHighlightCurrentLineCheckBox);
			this._marginTabPage.Controls.Add(this._marginBackgroundColorPicker);
			this._marginTabPage.Controls.Add(this._marginBackgroundColorLabel);
			this._marginTabPage.Controls.Add(this._marginForegroundColorPicker);
			this._marginTabPage.Controls.Add(this._marginForegroundColorLabel);
			this._marginTabPage.Controls.Add(this._marginLineNumbersCheckBox);
			resources.ApplyResources(this._marginTabPage, "_marginTabPage");
			this._marginTabPage.Name = "_marginTabPage";
			this._marginTabPage.UseVisualStyleBackColor = true;
			// 
			// _marginFontButton
			// 
			this._marginFontButton.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this._marginFontButton, "_marginFontButton");
			this._marginFontButton.ForeColor = System.Drawing.Color.Black;
			this._marginFontButton.Name = "_marginFontButton";
			this._marginFontButton.UseVisualStyleBackColor = false;
			this._marginFontButton.Click += new System.EventHandler(this._marginFontButton_Click);
			// 
			// _marginFontLabel
			// 
			resources.ApplyResources(this._marginFontLabel, "_marginFontLabel");
			this._marginFontLabel.Name = "_marginFontLabel";
			// 
			// _marginAltClickActionComboBox
			// 
			this._marginAltClickActionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._marginAltClickActionComboBox, "_marginAltClickActionComboBox");
			this._marginAltClickActionComboBox.Items.AddRange(new object[] {
            resources.GetString("_marginAltClickActionComboBox.Items"),
            resources.GetString("_marginAltClickActionComboBox.Items1"),
            resources.GetString("_marginAltClickActionComboBox.Items2"),
            resources.GetString("_marginAltClickActionComboBox.Items3")});
			this._marginAltClickActionComboBox.Name = "_marginAltClickActionComboBox";
			// 
			// _marginControlClickActionComboBox
			// 
			this._marginControlClickActionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._marginControlClickActionComboBox, "_marginControlClickActionComboBox");
			this._marginControlClickActionComboBox.Items.AddRange(new object[] {
            resources.GetString("_marginControlClickActionComboBox.Items"),
            resources.GetString("_marginControlClickActionComboBox.Items1"),
            resources.GetString("_marginControlClickActionComboBox.Items2"),
            resources.GetString("_marginControlClickActionComboBox.Items3")});
			this._marginControlClickActionComboBox.Name = "_marginControlClickActionComboBox";
			// 
			// _marginShiftClickActionComboBox
			// 
			this._marginShiftClickActionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._marginShiftClickActionComboBox, "_marginShiftClickActionComboBox");
			this._marginShiftClickActionComboBox.Items.AddRange(new object[] {
            resources.GetString("_marginShiftClickActionComboBox.Items"),
            resources.GetString("_marginShiftClickActionComboBox.Items1"),
            resources.GetString("_marginShiftClickActionComboBox.Items2"),
            resources.GetString("_marginShiftClickActionComboBox.Items3")});
			this._marginShiftClickActionComboBox.Name = "_marginShiftClickActionComboBox";
			// 
			// _marginClickActionComboBox
			// 
			this._marginClickActionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._marginClickActionComboBox, "_marginClickActionComboBox");
			this._marginClickActionComboBox.Items.AddRange(new object[] {
            resources.GetString("_marginClickActionComboBox.Items"),
            resources.GetString("_marginClickActionComboBox.Items1"),
            resources.GetString("_marginClickActionComboBox.Items2"),
            resources.GetString("_marginClickActionComboBox.Items3")});
			this._marginClickActionComboBox.Name = "_marginClickActionComboBox";
			// 
			// _marginAltClickActionLabel
			// 
			resources.ApplyResources(this._marginAltClickActionLabel, "_marginAltClickActionLabel");
			this._marginAltClickActionLabel.Name = "_marginAltClickActionLabel";
			// 
			// _marginControlClickActionLabel
			// 
			resources.ApplyResources(this._marginControlClickActionLabel, "_marginControlClickActionLabel");
			this._marginControlClickActionLabel.Name = "_marginControlClickActionLabel";
			// 
			// _marginShiftClickActionLabel
			// 
			resources.ApplyResources(this._marginShiftClickActionLabel, "_marginShiftClickActionLabel");
			this._marginShiftClickActionLabel.Name = "_marginShiftClickActionLabel";
			// 
			// _marginClickActionLabel
			// 
			resources.ApplyResources(this._marginClickActionLabel, "_marginClickActionLabel");
			this._marginClickActionLabel.Name = "_marginClickActionLabel";
			// 
			// _mouseActionsLabel
			// 
			resources.ApplyResources(this._mouseActionsLabel, "_mouseActionsLabel");
			this._mouseActionsLabel.Name = "_mouseActionsLabel";
			// 
			// _marginNoFocusBorderColorPicker
			// 
			this._marginNoFocusBorderColorPicker.Color = System.Drawing.Color.Black;
			resources.ApplyResources(this._marginNoFocusBorderColorPicker, "_marginNoFocusBorderColorPicker");
			this._marginNoFocusBorderColorPicker.Name = "_marginNoFocusBorderColorPicker";
			this._marginNoFocusBorderColorPicker.SelectedNamedColor = null;
			// 
			// _marginNoFocusBorderColorLabel
			// 
			resources.ApplyResources(this._marginNoFocusBorderColorLabel, "_marginNoFocusBorderColorLabel");
			this._marginNoFocusBorderColorLabel.Name = "_marginNoFocusBorderColorLabel";
			// 
			// _marginFocusBorderColorPicker
			// 
			this._marginFocusBorderColorPicker.Color = System.Drawing.Color.Black;
			resources.ApplyResources(this._marginFocusBorderColorPicker, "_marginFocusBorderColorPicker");
			this._marginFocusBorderColorPicker.Name = "_marginFocusBorderColorPicker";
			this._marginFocusBorderColorPicker.SelectedNamedColor = null;
			// 
			// _marginFocusBorderColorLabel
			// 
			resources.ApplyResources(this._marginFocusBorderColorLabel, "_marginFocusBorderColorLabel");
			this._marginFocusBorderColorLabel.Name = "_marginFocusBorderColorLabel";
			// 
			// _marginBracketHighlightColorPicker
			// 
			this._marginBracketHighlightColorPicker.Color = System.Drawing.Color.Black;
			resources.ApplyResources(this._marginBracketHighlightColorPicker, "_marginBracketHighlightColorPicker");
			this._marginBracketHighlightColorPicker.Name = "_marginBracketHighlightColorPicker";
			this._marginBracketHighlightColorPicker.SelectedNamedColor = null;
			// 
			// _marginBracketHighlightCheckBox
			// 
			resources.ApplyResources(this._marginBracketHighlightCheckBox, "_marginBracketHighlightCheckBox");
			this._marginBracketHighlightCheckBox.Name = "_marginBracketHighlightCheckBox";
			this._marginBracketHighlightCheckBox.CheckedChanged += new System.EventHandler(this._marginBracketHighlightCheckBox_CheckedChanged);
			// 
			// _marginHighlightColorPicker
			// 
			this._marginHighlightColorPicker.Color = System.Drawing.Color.Black;
			resources.ApplyResources(this._marginHighlightColorPicker, "_marginHighlightColorPicker");
			this._marginHighlightColorPicker.Name = "_marginHighlightColorPicker";
			this._marginHighlightColorPicker.SelectedNamedColor = null;
			// 
			// _marginHighlightCurrentLineCheckBox
			// 
			resources.ApplyResources(this._marginHighlightCurrentLineCheckBox, "_marginHighlightCurrentLineCheckBox");
			this._marginHighlightCurrentLineCheckBox.Name = "_marginHighlightCurrentLineCheckBox";
			this._marginHighlightCurrentLineCheckBox.CheckedChanged += new System.EventHandler(this._marginHighlightCurrentLineCheckBox_CheckedChanged);
			// 
			// _marginBackgroundColorPicker
			// 
			this._marginBackgroundColorPicker.Color = System.Drawing.Color.Black;
			resources.ApplyResources(this._marginBackgroundColorPicker, "_marginBackgroundColorPicker");
			this._marginBackgroundColorPicker.Name = "_marginBackgroundColorPicker";
			this._marginBackgroundColorPicker.SelectedNamedColor = null;
			// 
			// _marginBackgroundColorLabel
			// 
			resources.ApplyResources(this._marginBackgroundColorLabel, "_marginBackgroundColorLabel");
			this._marginBackgroundColorLabel.Name = "_marginBackgroundColorLabel";
			// 
			// _marginForegroundColorPicker
			// 
			this._marginForegroundColorPicker.Color = System.Drawing.Color.Black;
			resources.ApplyResources(this._marginForegroundColorPicker, "_marginForegroundColorPicker");
			this._marginForegroundColorPicker.Name = "_marginForegroundColorPicker";
			this._marginForegroundColorPicker.SelectedNamedColor = null;
			// 
			// _marginForegroundColorLabel
			// 
			resources.ApplyResources(this._marginForegroundColorLabel, "_marginForegroundColorLabel");
			this._marginForegroundColorLabel.Name = "_marginForegroundColorLabel";
			// 
			// _marginLineNumbersCheckBox
			// 
			resources.ApplyResources(this._marginLineNumbersCheckBox, "_marginLineNumbersCheckBox");
			this._marginLineNumbersCheckBox.Name = "_marginLineNumbersCheckBox";
			// 
			// _monitoringTabPage
			// 
			this._monitoringTabPage.Controls.Add(this._flowControlSampleLabel2);
			this._monitoringTabPage.Controls.Add(this._flowControlBackgroundColorPicker);
			this._monitoringTabPage.Controls.Add(this._flowControlBackgroundColorLabel);
			this._monitoringTabPage.Controls.Add(this._flowControlForegroundColorPicker);
			this._monitoringTabPage.Controls.Add(this._flowControlForegroundColorLabel);
			this._monitoringTabPage.Controls.Add(this._monitoringSampleLabel2);
			this._monitoringTabPage.Controls.Add(this._monitoringSampleLabel);
			this._monitoringTabPage.Controls.Add(this._stringLengthLabel2);
			this._monitoringTabPage.Controls.Add(this._stringLengthUpDown);
			this._monitoringTabPage.Controls.Add(this._stringLengthLabel);
			this._monitoringTabPage.Controls.Add(this._floatPrecisionLabel2);
			this._monitoringTabPage.Controls.Add(this._floatPrecisionUpDown);
			this._monitoringTabPage.Controls.Add(this._floatPrecisionLabel);
			this._monitoringTabPage.Controls.Add(this._monitoringBackgroundColorPicker);
			this._monitoringTabPage.Controls.Add(this._monitoringBackgroundColorLabel);
			this._monitoringTabPage.Controls.Add(this._monitoringForegroundColorPicker);
			this._monitoringTabPage.Controls.Add(this._monitoringForegroundColorLabel);
			this._monitoringTabPage.Controls.Add(this._enableInlineMonitoringCheckBox);
			this._monitoringTabPage.Controls.Add(this._flowControlSampleLabel);
			resources.ApplyResources(this._monitoringTabPage, "_monitoringTabPage");
			this._monitoringTabPage.Name = "_monitoringTabPage";
			this._monitoringTabPage.UseVisualStyleBackColor = true;
			// 
			// _flowControlSampleLabel2
			// 
			this._flowControlSampleLabel2.BackColor = System.Drawing.Color.White;
			this._flowControlSampleLabel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this._flowControlSampleLabel2, "_flowControlSampleLabel2");
			this._flowControlSampleLabel2.ForeColor = System.Drawing.Color.Black;
			this._flowControlSampleLabel2.Name = "_flowControlSampleLabel2";
			// 
			// _flowControlBackgroundColorPicker
			// 
			this._flowControlBackgroundColorPicker.Color = System.Drawing.Color.Black;
			resources.ApplyResources(this._flowControlBackgroundColorPicker, "_flowControlBackgroundColorPicker");
			this._flowControlBackgroundColorPicker.Name = "_flowControlBackgroundColorPicker";
			this._flowControlBackgroundColorPicker.SelectedNamedColor = null;
			this._flowControlBackgroundColorPicker.SelectedColorChanged += new System.EventHandler(this._flowControlBackgroundColorPicker_SelectedColorChanged);
			// 
			// _flowControlBackgroundColorLabel
			// 
			resources.ApplyResources(this._flowControlBackgroundColorLabel, "_flowControlBackgroundColorLabel");
			this._flowControlBackgroundColorLabel.Name = "_flowControlBackgroundColorLabel";
			// 
			// _flowControlForegroundColorPicker
			// 
			this._flowControlForegroundColorPicker.Color = System.Drawing.Color.Black;
			resources.ApplyResources(this._flowControlForegroundColorPicker, "_flowControlForegroundColorPicker");
			this._flowControlForegroundColorPicker.Name = "_flowControlForegroundColorPicker";
			this._flowControlForegroundColorPicker.SelectedNamedColor = null;
			this._flowControlForegroundColorPicker.SelectedColorChanged += new System.EventHandler(this._flowControlForegroundColorPicker_SelectedColorChanged);
			// 
			// _flowControlForegroundColorLabel
			// 
			resources.ApplyResources(this._flowControlForegroundColorLabel, "_flowControlForegroundColorLabel");
			this._flowControlForegroundColorLabel.Name = "_flowControlForegroundColorLabel";
			// 
			// _monitoringSampleLabel2
			// 
			this._monitoringSampleLabel2.BackColor = System.Drawing.Color.White;
			this._monitoringSampleLabel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this._monitoringSampleLabel2, "_monitoringSampleLabel2");
			this._monitoringSampleLabel2.ForeColor = System.Drawing.Color.Black;
			this._monitoringSampleLabel2.Name = "_monitoringSampleLabel2";
			// 
			// _monitoringSampleLabel
			// 
			resources.ApplyResources(this._monitoringSampleLabel, "_monitoringSampleLabel");
			this._monitoringSampleLabel.Name = "_monitoringSampleLabel";
			// 
			// _stringLengthLabel2
			// 
			resources.ApplyResources(this._stringLengthLabel2, "_stringLengthLabel2");
			this._stringLengthLabel2.Name = "_stringLengthLabel2";
			// 
			// _stringLengthUpDown
			// 
			resources.ApplyResources(this._stringLengthUpDown, "_stringLengthUpDown");
			this._stringLengthUpDown.Maximum = new decimal(new int[] {
            80,
            0,
            0,
            0});
			this._stringLengthUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this._stringLengthUpDown.Name = "_stringLengthUpDown";
			this._stringLengthUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// _stringLengthLabel
			// 
			resources.ApplyResources(this._stringLengthLabel, "_stringLengthLabel");
			this._stringLengthLabel.Name = "_stringLengthLabel";
			// 
			// _floatPrecisionLabel2
			// 
			resources.ApplyResources(this._floatPrecisionLabel2, "_floatPrecisionLabel2");
			this._floatPrecisionLabel2.Name = "_floatPrecisionLabel2";
			// 
			// _floatPrecisionUpDown
			// 
			resources.ApplyResources(this._floatPrecisionUpDown, "_floatPrecisionUpDown");
			this._floatPrecisionUpDown.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
			this._floatPrecisionUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this._floatPrecisionUpDown.Name = "_floatPrecisionUpDown";
			this._floatPrecisionUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// _floatPrecisionLabel
			// 
			resources.ApplyResources(this._floatPrecisionLabel, "_floatPrecisionLabel");
			this._floatPrecisionLabel.Name = "_floatPrecisionLabel";
			// 
			// _monitoringBackgroundColorPicker
			// 
			this._monitoringBackgroundColorPicker.Color = System.Drawing.Color.Black;
			resources.ApplyResources(this._monitoringBackgroundColorPicker, "_monitoringBackgroundColorPicker");
			this._monitoringBackgroundColorPicker.Name = "_monitoringBackgroundColorPicker";
			this._monitoringBackgroundColorPicker.SelectedNamedColor = null;
			this._monitoringBackgroundColorPicker.SelectedColorChanged += new System.EventHandler(this._monitoringBackgroundColorPicker_SelectedColorChanged);
			// 
			// _monitoringBackgroundColorLabel
			// 
			resources.ApplyResources(this._monitoringBackgroundColorLabel, "_monitoringBackgroundColorLabel");
			this._monitoringBackgroundColorLabel.Name = "_monitoringBackgroundColorLabel";
			// 
			// _monitoringForegroundColorPicker
			// 
			this._monitoringForegroundColorPicker.Color = System.Drawing.Color.Black;
			resources.ApplyResources(this._monitoringForegroundColorPicker, "_monitoringForegroundColorPicker");
			this._monitoringForegroundColorPicker.Name = "_monitoringForegroundColorPicker";
			this._monitoringForegroundColorPicker.SelectedNamedColor = null;
			this._monitoringForegroundColorPicker.SelectedColorChanged += new System.EventHandler(this._monitoringForegroundColorPicker_SelectedColorChanged);
			// 
			// _monitoringForegroundColorLabel
			// 
			resources.ApplyResources(this._monitoringForegroundColorLabel, "_monitoringForegroundColorLabel");
			this._monitoringForegroundColorLabel.Name = "_monitoringForegroundColorLabel";
			// 
			// _enableInlineMonitoringCheckBox
			// 
			resources.ApplyResources(this._enableInlineMonitoringCheckBox, "_enableInlineMonitoringCheckBox");
			this._enableInlineMonitoringCheckBox.Name = "_enableInlineMonitoringCheckBox";
			this._enableInlineMonitoringCheckBox.CheckedChanged += new System.EventHandler(this._enableInlineMonitoringCheckBox_CheckedChanged);
			// 
			// _flowControlSampleLabel
			// 
			resources.ApplyResources(this._flowControlSampleLabel, "_flowControlSampleLabel");
			this._flowControlSampleLabel.Name = "_flowControlSampleLabel";
			// 
			// _fontDialog
			// 
			this._fontDialog.ShowColor = true;
			this._fontDialog.ShowEffects = false;
			// 
			// _inactiveSelectionColorPicker
			// 
			this._inactiveSelectionColorPicker.Color = System.Drawing.Color.Black;
			resources.ApplyResources(this._inactiveSelectionColorPicker, "_inactiveSelectionColorPicker");
			this._inactiveSelectionColorPicker.Name = "_inactiveSelectionColorPicker";
			this._inactiveSelectionColorPicker.SelectedNamedColor = null;
			// 
			// _inactiveSelectionColorLabel
			// 
			resources.ApplyResources(this._inactiveSelectionColorLabel, "_inactiveSelectionColorLabel");
			this._inactiveSelectionColorLabel.Name = "_inactiveSelectionColorLabel";
			// 
			// OptionControl
			// 
			this.Controls.Add(this._tabControl);
			resources.ApplyResources(this, "$this");
			this.Name = "OptionControl";
			this._tabControl.ResumeLayout(false);
			this._editingTabPage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._indentSizeUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._tabSizeUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._maxLineLengthUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._undoCountUpDown)).EndInit();
			this._textAreaTabPage.ResumeLayout(false);
			this._textAreaTabPage.PerformLayout();
			this._marginTabPage.ResumeLayout(false);
			this._marginTabPage.PerformLayout();
			this._monitoringTabPage.ResumeLayout(false);
			this._monitoringTabPage.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._stringLengthUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._floatPrecisionUpDown)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Control Events

		/// <summary>
		/// Re-evaluates the enabled states so the line length controls follow the wrap mode as soon
		/// as the selection changes.
		/// </summary>
		private void _wrapComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		/// <summary>
		/// This and the following check box handlers only re-evaluate the enabled states through
		/// UpdateControlStates.
		/// </summary>
		private void _lineHighlightCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void _bracketHighlightCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void _eolMarkersCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void _wrapGuideCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void _marginHighlightCurrentLineCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void _marginBracketHighlightCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		/// <summary>
		/// The dialog always opens at the stored editor font in regular style, because no style is
		/// stored for it.
		/// </summary>
		private void _fontButton_Click(object sender, EventArgs e)
		{
			string stFontName = OptionsHelper.Font;
			float fFontSize = OptionsHelper.FontSize;
			FontStyle fontStyle = FontStyle.Regular;
			_fontDialog.Font = CombineFont(stFontName, fFontSize, fontStyle);
			// Cancelling the dialog leaves both OptionsHelper and the button unchanged.
			if (_fontDialog.ShowDialog(this) == DialogResult.OK)
			{
				SplitFont(_fontDialog.Font, out stFontName, out fFontSize, out fontStyle);
				// A family that cannot be drawn in regular style is rejected with an error
				// message, and the stored font stays as it was. The check is needed because this
				// font is always rebuilt with FontStyle.Regular.
				if (!_fontDialog.Font.FontFamily.IsStyleAvailable(FontStyle.Regular))
				{
					string stMessage = string.Format(Strings.WrongFont, stFontName);
					APEnvironment.Engine.MessageService.Error(stMessage);
					return;
				}
				// Written to OptionsHelper at once, not through Save; any style picked in the
				// dialog is discarded.
				OptionsHelper.Font = stFontName;
				OptionsHelper.FontSize = fFontSize;
				_fontButton.Font = CombineFont(stFontName, fFontSize, FontStyle.Regular);
				// The previews scale with OptionsHelper.FontSize, so they are refreshed after the
				// size changes.
				UpdateMonitoringSample();
			}
		}

		/// <summary>
		/// Unlike the text area font, the margin font keeps its style through the dialog round
		/// trip.
		/// </summary>
		private void _marginFontButton_Click(object sender, EventArgs e)
		{
			string stFontName = OptionsHelper.MarginFont;
			float fFontSize = OptionsHelper.MarginFontSize;
			FontStyle fontStyle = OptionsHelper.MarginFontStyle;
			_fontDialog.Font = CombineFont(stFontName, fFontSize, fontStyle);
			if (_fontDialog.ShowDialog(this) == DialogResult.OK)
			{
				SplitFont(_fontDialog.Font, out stFontName, out fFontSize, out fontStyle);
				// Rejects families without a regular style, as for the editor font, even though
				// the chosen style itself is kept.
				if (!_fontDialog.Font.FontFamily.IsStyleAvailable(FontStyle.Regular))
				{
					string stMessage = string.Format(Strings.WrongFont, stFontName);
					APEnvironment.Engine.MessageService.Error(stMessage);
					return;
				}
				// Name, size and style are stored at once when the dialog closes with OK,
				// independently of Save.
				OptionsHelper.MarginFont = stFontName;
				OptionsHelper.MarginFontSize = fFontSize;
				OptionsHelper.MarginFontStyle = fontStyle;
				// The button shows the dialog's font as chosen, so bold or italic choices are
				// visible on it.
				_marginFontButton.Font = _fontDialog.Font;
			}
		}
		
		/// <summary>
		/// Enables or disables every monitoring control together with the check box.
		/// </summary>
		private void _enableInlineMonitoringCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		/// <summary>
		/// This and the next three color handlers redraw the previews so that each color choice
		/// shows before it is saved.
		/// </summary>
		private void _monitoringForegroundColorPicker_SelectedColorChanged(object sender, EventArgs e)
		{
			UpdateMonitoringSample();
		}

		private void _monitoringBackgroundColorPicker_SelectedColorChanged(object sender, EventArgs e)
		{
			UpdateMonitoringSample();
		}

		private void _flowControlForegroundColorPicker_SelectedColorChanged(object sender, EventArgs e)
		{
			UpdateMonitoringSample();
		}

		private void _flowControlBackgroundColorPicker_SelectedColorChanged(object sender, EventArgs e)
		{
			UpdateMonitoringSample();
		}
		#endregion
	}
}
