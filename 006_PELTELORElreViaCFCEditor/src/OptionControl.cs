/*
 * Options page for the CFC editor. OnLoad copies the values from OptionsHelper into the controls
 * and then clears the touched flags. Save writes each checkbox option back only if its flag is
 * set, but it always writes the print fit method and the scale. Font changes are written as soon
 * as the font dialog is confirmed. Line colors are written when their dialog is confirmed and
 * again on Save.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CFCEditor
{
	public partial class OptionControl : UserControl
	{
		/// <summary>
		/// Each flag is set by its checkbox's CheckedChanged handler and decides whether Save
		/// writes that option.
		/// </summary>
		private bool _bAutoConnectTouched;
		private bool _bDisplayGridTouched;
		private bool _bPrepareValuesTouched;
		private bool _bShowBoxIconTouched;
		/// <summary>
		/// Stays null until the line color dialog is confirmed, so the stored colors are left alone
		/// otherwise.
		/// </summary>
		private LDictionary<TypeClass, Color> _types;

		public OptionControl()
		{
			InitializeComponent();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Subscribed here rather than in the designer; DestroyHandle removes it again.
			_displayGridPointsCheckBox.CheckedChanged += new EventHandler(_displayGridPointsCheckBox_CheckedChanged);

			// Any stored value other than AUTOCONNECT_DISABLED checks the box.
			switch (OptionsHelper.AutoConnect)
			{
				case OptionsHelper.AUTOCONNECT_DISABLED:
					_enableAutoConnectCheckBox.Checked = false;
					break;

				default:
					_enableAutoConnectCheckBox.Checked = true;
					break;
			}
			_displayGridPointsCheckBox.Checked			= OptionsHelper.DisplayGrid;
			_showBoxIconCheckBox.Checked				= OptionsHelper.ShowBoxIcon;
			_preparedValueCheckBox.Checked				= OptionsHelper.PrepareValuesOnline;

			// Item order has to match the stored PrintFitMethod index: poster is 0 and page is 1.
			_fitMethodIconComboBox.Items.Add(new IconComboBoxItem(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),"PrintPoster"),
																APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(),"PELTELOR.ElreVia.CFCEditor.Resources.PrintPoster.ico"),
																null ));

			_fitMethodIconComboBox.Items.Add(new IconComboBoxItem(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),"PrintPage"),
																APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(),"PELTELOR.ElreVia.CFCEditor.Resources.PrintPage.ico"),
																null ));

			_fitMethodIconComboBox.SelectedIndex = OptionsHelper.PrintFitMethod;

			decimal decValue;
			// PrintScale is stored as a fraction and shown as a percent, so 1.25 becomes 125; if
			// parsing fails, the value falls back to 100. The result has to lie within the
			// designer range of 20 to 200.
			_numericScale.Value			= (decimal.TryParse(OptionsHelper.PrintScale.ToString(), out decValue) ? (int)Math.Round(decValue * 100) : 100);

			_numericScale.KeyDown += OnNumericScaleKeyDown;
			_fontButton.Font = CombineFont(OptionsHelper.Font, OptionsHelper.FontSize, FontStyle.Regular);

			// Setting Checked above can fire the handlers, so the flags are reset to make Save
			// ignore values that were only loaded.
			_bAutoConnectTouched = false;
			_bDisplayGridTouched = false;
			_bPrepareValuesTouched = false;
			_bShowBoxIconTouched = false;
		}

		protected override void DestroyHandle()
		{
			_numericScale.KeyDown -= OnNumericScaleKeyDown;
			_displayGridPointsCheckBox.CheckedChanged -= new EventHandler(_displayGridPointsCheckBox_CheckedChanged);
			base.DestroyHandle();
		}

		private void OnNumericScaleKeyDown(object sender, KeyEventArgs e)
		{
			// Every key press is suppressed, so typed characters never reach the scale box.
			e.SuppressKeyPress = true;
		}

		/// <summary>
		/// Called from OptionEditor.Save.
		/// </summary>
		internal void Save()
		{
			if (_bAutoConnectTouched)
			{
				OptionsHelper.AutoConnect = (_enableAutoConnectCheckBox.Checked) ? OptionsHelper.AUTOCONNECT_ENABLED : OptionsHelper.AUTOCONNECT_DISABLED;
			}
			if (_bDisplayGridTouched)
			{
				OptionsHelper.DisplayGrid = _displayGridPointsCheckBox.Checked;
			}
			if (_bPrepareValuesTouched)
			{
				OptionsHelper.PrepareValuesOnline = _preparedValueCheckBox.Checked;
			}
			if (_bShowBoxIconTouched)
			{
				OptionsHelper.ShowBoxIcon = _showBoxIconCheckBox.Checked;
			}

			SaveColors();

			OptionsHelper.PrintFitMethod = _fitMethodIconComboBox.SelectedIndex;
			float scale;
			// Reverses the load conversion: 125 becomes 1.25.
			if (float.TryParse((_numericScale.Value / 100).ToString(), out scale))
			{
				OptionsHelper.PrintScale = scale;
			}
		}

		private void SaveColors()
		{
			if (_types != null)
			{
				OptionsHelper.LineColors = _types;
			}
		}

		#region Option-Controls Events
		private void _enableAutoConnectCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			_bAutoConnectTouched = true;
		}

		private void _displayGridPointsCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			_bDisplayGridTouched = true;
		}

		private void _preparedValueCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			_bPrepareValuesTouched = true;
		}

		private Font CombineFont(string stFontName, float fFontSize, FontStyle fontStyle)
		{
			return new Font(stFontName, fFontSize, fontStyle);
		}

		/// <summary>
		/// Splits a font into the parts that CombineFont takes.
		/// </summary>
		private void SplitFont(Font font, out string stFontName, out float fFontSize, out FontStyle fontStyle)
		{
			stFontName = font.Name;
			fFontSize = font.Size;
			fontStyle = font.Style;
		}

		/// <summary>
		/// The dialog starts from the saved font in regular style. A chosen family with no regular
		/// style shows an error and keeps the old font; otherwise the name and size are saved at
		/// once, and the chosen style is dropped.
		/// </summary>
		private void _fontButton_Click(object sender, EventArgs e)
		{
			string stFont = OptionsHelper.Font;
			float fSize = OptionsHelper.FontSize;
			FontStyle fontStyle = FontStyle.Regular;
			_fontDialog.Font = CombineFont(stFont, fSize, fontStyle);
			if (_fontDialog.ShowDialog(this) == DialogResult.OK)
			{
				SplitFont(_fontDialog.Font, out stFont, out fSize, out fontStyle);
				if (!_fontDialog.Font.FontFamily.IsStyleAvailable(FontStyle.Regular))
				{
					string stErr = string.Format(Strings.WrongFont, stFont);
					APEnvironment.Engine.MessageService.Error(stErr);
					return;
				}
				OptionsHelper.Font = stFont;
				OptionsHelper.FontSize = fSize;
			    _fontButton.Font = CombineFont(stFont, fSize, FontStyle.Regular);
			}
		}

		private void _showBoxIconCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			_bShowBoxIconTouched = true;
		}

		/// <summary>
		/// The dialog is seeded with the saved colors; on OK its result is kept in _types and saved
		/// right away.
		/// </summary>
		private void _btnEditLineColors_Click(object sender, EventArgs e)
		{
			EditLineColorsDialog dlg = new EditLineColorsDialog();
			dlg.Initialize(OptionsHelper.LineColors);
			if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
			{
				_types = dlg.GetDefinedColors();
				SaveColors();
			}
		}
		#endregion

	}
}
