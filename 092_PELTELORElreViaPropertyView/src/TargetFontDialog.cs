/*
 * Modal dialog for choosing a font from the target fonts supplied by IVisualTargetFonts, with a
 * style or weight, a size and optionally a color, shown in an example text box. Setting
 * ColorFontView clones the given value and runs ChangeSelection(INIT) with _bInInit set. That call
 * fills the font list and, for the selected font, the size and style lists, preselecting the
 * entries that match the clone. After that, each list selection calls ChangeSelection, which calls
 * SelectFont to rebuild _colorFont.Font in points and refresh the preview. GetFontStyle turns the
 * selected style text into a FontStyle plus _additionalFontStyle weight flags, and callers read
 * the result through ColorFontView or ColorFontViewInPixels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.PropertyView
{
    //CodeQuality Disable rule Pat002 with justification No F1 help required
    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002", Justification="No F1 help required")]
    public class TargetFontDialog : System.Windows.Forms.Form
    {
        private Button _okButton;
        private Button _cancelButton;
        private ListBox _lbvFont;
        private Label _lbFont;
        private Label _lbFontStyle;
        private ListBox _lbvFontStyle;
        private Label _lbFontSize;
        private ListBox _lbvFontSize;
        private GroupBox _gbExample;
        private TextBox _tbExample;
        private ColorPicker _colorPicker;
        private GroupBox _gbColor;

       

        /// <summary>
        /// Selectors passed to ChangeSelection: only INIT and FONT_LIST refill the size and style
        /// lists, while the style and size selectors just rerun SelectFont.
        /// </summary>
        public static readonly int INIT = 0;
        public static readonly int FONT_LIST = 1;
		public static readonly int FONT_STYLE_LIST  = 2;
		public static readonly int FONT_SIZE_LIST = 3;

        /// <summary>
        /// Working copy: the clone made in the ColorFontView setter, which SelectFont and the color
        /// picker edit in place.
        /// </summary>
        private ColorFontView _colorFont;
        /// <summary>
        /// Fonts are added to _lbvFont in TargetFonts order, so a list index is also an index into
        /// TargetFonts.
        /// </summary>
        private IVisualTargetFonts _fonts;
        private string _stExample = "AaBbYyZz";
        /// <summary>
        /// Weights that FontStyle cannot express. A value set through AdditionalFontStyle before
        /// ColorFontView lets FillStyles preselect that weight; GetFontStyle overwrites it whenever
        /// a style item is selected.
        /// </summary>
        private FontStyleFlags _additionalFontStyle;
        /// <summary>
        /// True while the ColorFontView setter runs, so the list handlers ignore the selection
        /// changes that filling the lists makes in code.
        /// </summary>
        private bool _bInInit;
        private System.ComponentModel.Container components;


        /// <summary>
        /// Conscructor 
        /// </summary>
        /// <param name="fonts">reference of visual target fonts</param>
        public TargetFontDialog(IVisualTargetFonts fonts, Color[] colors)
        {
            _fonts = fonts;
            InitializeComponent();

            // A null or empty array leaves the picker's own colors in place.
            if (colors != null && colors.Length > 0)
                _colorPicker.Colors = colors;

            _tbExample.Text = _stExample;
            // Keeps the example box at its current width and caps its height at 35 pixels.
            _tbExample.MaximumSize = new Size (_tbExample.Width, 35);
            // The font list must start empty, because ChangeSelection fills it only when it has no
            // items.
            _lbvFont.Items.Clear();
        }

        /// <summary>
        /// Gets or sets the additional font flags
        /// </summary>
        public FontStyleFlags AdditionalFontStyle
        {
            set { _additionalFontStyle = value; }
            get { return _additionalFontStyle; }
        }

        #region form for standard db-element

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Designer erstellter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. Der Inhalt der Methode
        /// darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TargetFontDialog));
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._lbvFont = new System.Windows.Forms.ListBox();
            this._lbFont = new System.Windows.Forms.Label();
            this._lbFontStyle = new System.Windows.Forms.Label();
            this._lbvFontStyle = new System.Windows.Forms.ListBox();
            this._lbFontSize = new System.Windows.Forms.Label();
            this._lbvFontSize = new System.Windows.Forms.ListBox();
            this._gbExample = new System.Windows.Forms.GroupBox();
            this._tbExample = new System.Windows.Forms.TextBox();
            this._gbColor = new System.Windows.Forms.GroupBox();
            this._colorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
            this._gbExample.SuspendLayout();
            this._gbColor.SuspendLayout();
            this.SuspendLayout();
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            // 
            // _lbvFont
            // 
            resources.ApplyResources(this._lbvFont, "_lbvFont");
            this._lbvFont.Name = "_lbvFont";
            this._lbvFont.SelectedIndexChanged += new System.EventHandler(this._lbvFont_SelectedIndexChanged);
            // 
            // _lbFont
            // 
            resources.ApplyResources(this._lbFont, "_lbFont");
            this._lbFont.Name = "_lbFont";
            // 
            // _lbFontStyle
            // 
            resources.ApplyResources(this._lbFontStyle, "_lbFontStyle");
            this._lbFontStyle.Name = "_lbFontStyle";
            // 
            // _lbvFontStyle
            // 
            resources.ApplyResources(this._lbvFontStyle, "_lbvFontStyle");
            this._lbvFontStyle.Name = "_lbvFontStyle";
            this._lbvFontStyle.SelectedIndexChanged += new System.EventHandler(this._lbvFontStyle_SelectedIndexChanged);
            // 
            // _lbFontSize
            // 
            resources.ApplyResources(this._lbFontSize, "_lbFontSize");
            this._lbFontSize.Name = "_lbFontSize";
            // 
            // _lbvFontSize
            // 
            resources.ApplyResources(this._lbvFontSize, "_lbvFontSize");
            this._lbvFontSize.Name = "_lbvFontSize";
            this._lbvFontSize.SelectedIndexChanged += new System.EventHandler(this._lbvFontSize_SelectedIndexChanged);
            // 
            // _gbExample
            // 
            resources.ApplyResources(this._gbExample, "_gbExample");
            this._gbExample.Controls.Add(this._tbExample);
            this._gbExample.Name = "_gbExample";
            this._gbExample.TabStop = false;
            // 
            // _tbExample
            // 
            resources.ApplyResources(this._tbExample, "_tbExample");
            this._tbExample.Name = "_tbExample";
            // 
            // _gbColor
            // 
            resources.ApplyResources(this._gbColor, "_gbColor");
            this._gbColor.Controls.Add(this._colorPicker);
            this._gbColor.Name = "_gbColor";
            this._gbColor.TabStop = false;
            // 
            // _colorPicker
            // 
            resources.ApplyResources(this._colorPicker, "_colorPicker");
            this._colorPicker.Color = System.Drawing.Color.Black;
            this._colorPicker.Name = "_colorPicker";
            this._colorPicker.SelectedColorChanged += new System.EventHandler(this._colorPicker_SelectedColorChanged);
            // 
            // TargetFontDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AcceptButton = this._okButton;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._gbColor);
            this.Controls.Add(this._gbExample);
            this.Controls.Add(this._lbFontSize);
            this.Controls.Add(this._lbvFontSize);
            this.Controls.Add(this._lbFontStyle);
            this.Controls.Add(this._lbvFontStyle);
            this.Controls.Add(this._lbFont);
            this.Controls.Add(this._lbvFont);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TargetFontDialog";
            this.ShowInTaskbar = false;
            this._gbExample.ResumeLayout(false);
            this._gbExample.PerformLayout();
            this._gbColor.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #endregion

        /// <summary>
        /// Interprets a new selection. If a font was selected the styles
        /// / weights and sizes have to be filled and the other way round:
        /// if a new style / weight was selected the resp. sizes have to be filled.
        /// </summary>
        /// <param name="nType">list reference : font, style or size</param>
        private void ChangeSelection(int nType)
        {
            if (nType == FONT_LIST || nType == INIT)
            {
                // The font list is built only on the first call; later FONT_LIST calls only refill
                // the sizes and styles for the new selection.
                if (_lbvFont.Items.Count == 0)
                {
                    bool bFontFound = false;
                    //Fonts
                    foreach (IVisualTargetFont targetfont in _fonts.TargetFonts)
                    {
                        _lbvFont.Items.Add(targetfont.FontName);
                        // Exact, case-sensitive name match; if several target fonts share the
                        // name, the last one stays selected.
                        if (targetfont.FontName.Equals(_colorFont.FontName))
                        {
                            _lbvFont.SelectedIndex = _lbvFont.Items.Count - 1;
                            bFontFound = true;
                        }
                    }
                    // Fallback when no target font has this name: the first target font whose
                    // Windows matching name equals it is selected instead. If neither matches,
                    // nothing is selected and the sizes and styles stay empty.
                    if (!bFontFound)
                    {
                        //Couldn't find a font for the target font - let's see whether we find a Windows match
                        //This happens for example on custom fonts when the target does not provide this font.
                        //On this case we want to find a good font to display the missing font.
                        int nIndex = 0;
                        foreach (IVisualTargetFont targetfont in _fonts.TargetFonts)
                        {
                            if (targetfont.WindowsMatchingFontName.Equals(_colorFont.FontName))
                            {
                                _lbvFont.SelectedIndex = nIndex;
                                break;
                            }
                            nIndex++;
                        }
                    }
                }
                // sizes and styles belonging to the selected font
                if (_lbvFont.SelectedIndex >= 0)
                {
                    // Relies on list indexes matching TargetFonts indexes.
                    IVisualTargetFont targetfont = _fonts.TargetFonts[_lbvFont.SelectedIndex];
                    // Both lists are filled with bInit true even when the user picks another font,
                    // so the size and style matching the current font stay selected if the new
                    // font offers them.
                    FillSizes(targetfont.Sizes, true);
                    FillStyles(targetfont.Styles, true);
                }
            }
            // Enabled is set here only to true, once all three lists have a selection.
            if (_lbvFont.SelectedIndex >= 0 &&
                _lbvFontStyle.SelectedIndex >= 0 &&
                _lbvFontSize.SelectedIndex >= 0)
                _okButton.Enabled = true;

            // Runs for every kind of selection, so the font and the preview always follow the
            // lists.
            SelectFont();
        }

        /// <summary>
        /// interpretes the selection of the style / weight list
        /// returns the selected style / weight
        /// </summary>
        /// <returns>selected font style</returns>
        private FontStyle GetFontStyle()
        {
            // Stays Regular when nothing is selected or a weight is selected.
            FontStyle style = FontStyle.Regular;

            if (_lbvFontStyle.SelectedItem != null)
            {
                string stStyleAsWeight = _lbvFontStyle.SelectedItem.ToString();

                // The flags are reset only when a style is selected; without a selection they keep
                // their earlier value.
                _additionalFontStyle = 0;

                // Each comparison ignores case. The first three choices set the returned
                // FontStyle, while the weight choices leave it Regular and set
                // _additionalFontStyle instead. For example, the medium italic text returns
                // Regular with flags Medium|Italic, and unknown text returns Regular with no
                // flags.
                if (string.Compare(stStyleAsWeight, Strings.font_bold, true) == 0)
                    style = FontStyle.Bold;
                else if (string.Compare(stStyleAsWeight, Strings.font_italic, true) == 0)
                    style = FontStyle.Italic;
                else if (string.Compare(stStyleAsWeight, Strings.font_bold_italic, true) == 0)
                    style = (FontStyle.Bold | FontStyle.Italic);
                else if (string.Compare(stStyleAsWeight, Strings.font_light, true) == 0)
                    _additionalFontStyle = FontStyleFlags.Light;
                else if (string.Compare(stStyleAsWeight, Strings.font_light_italic, true) == 0)
                    _additionalFontStyle = FontStyleFlags.Light | FontStyleFlags.Italic;
                else if (string.Compare(stStyleAsWeight, Strings.font_medium, true) == 0)
                    _additionalFontStyle = FontStyleFlags.Medium;
                else if (string.Compare(stStyleAsWeight, Strings.font_medium_italic, true) == 0)
                    _additionalFontStyle = FontStyleFlags.Medium | FontStyleFlags.Italic;
                else if (string.Compare(stStyleAsWeight, Strings.font_black, true) == 0)
                    _additionalFontStyle = FontStyleFlags.Black;
                else if (string.Compare(stStyleAsWeight, Strings.font_black_italic, true) == 0)
                    _additionalFontStyle = FontStyleFlags.Black | FontStyleFlags.Italic;
            }
            return style;

        }

        /// <summary>
        /// sets the font and the text in the example area according to the current selection
        /// </summary>
        private void SelectFont()
        {
            // 10 points is used when no size is selected or the text fails to parse; the empty
            // catch swallows the parse error.
            float size = 10;
            // size:
            if (_lbvFontSize.SelectedItem != null)
            {
                try
                {
                    size = float.Parse(_lbvFontSize.SelectedItem.ToString());
                }
                catch
                {
                }
            }
            // font :
            string family = "Arial"; //standard
            // Arial is the fallback family when no font is selected.
            if (_lbvFont.SelectedItem != null)
            {
                family = _lbvFont.SelectedItem.ToString();
            }

            //using the windows matching name of the font.
            string stFont = string.Empty;

            // Called only to refresh _additionalFontStyle before the loop below reads it; the
            // returned style is not used here.
            GetFontStyle();
            bool bItalic = false;
            foreach (IVisualTargetFont targetfont in _fonts.TargetFonts)
            {
                if (targetfont.FontName.Equals(family))
                {
                    // Copies both names of the matching target font into the working copy;
                    // SelectFont changes them only when a target font with the selected name
                    // exists.
                    _colorFont.FontName = targetfont.FontName;
                    _colorFont.WindowsFontName = targetfont.WindowsMatchingFontName;

                    //Special treatment for additional fonts styles
                    //The font family name we have to show has to match the font style.
                    if (_additionalFontStyle == FontStyleFlags.None || !(targetfont is IVisualTargetFont2))
                        break;
                    // For a weight on an IVisualTargetFont2 this picks the weight-specific Windows
                    // family, testing Light, then Medium, then Black. Italic without a weight
                    // leaves stFont empty.
                    if ((_additionalFontStyle & FontStyleFlags.Light) == FontStyleFlags.Light)
                        stFont = ((IVisualTargetFont2)targetfont).WindowsMatchingFontNameLight;
                    else if ((_additionalFontStyle & FontStyleFlags.Medium) == FontStyleFlags.Medium)
                        stFont = ((IVisualTargetFont2)targetfont).WindowsMatchingFontNameMedium;
                    else if ((_additionalFontStyle & FontStyleFlags.Black) == FontStyleFlags.Black)
                        stFont = ((IVisualTargetFont2)targetfont).WindowsMatchingFontNameBlack;
                    // bItalic is set only when the Italic flag accompanies the weight, because the
                    // weight choices return no Italic style from GetFontStyle.
                    if ((_additionalFontStyle & FontStyleFlags.Italic) != FontStyleFlags.Italic)
                        break;
                    bItalic = true;
                    break;

                }
            }

            // Three paths: a weight-specific family, the Windows matching family, or, when no
            // Windows name is known, the target font name itself. All three build the font in
            // points.
            if (!string.IsNullOrEmpty(_colorFont.WindowsFontName))
            {
                if (!string.IsNullOrEmpty(stFont))
                {
                    // For a weight selection GetFontStyle returns Regular, so the style here is
                    // Regular or Italic.
                    FontStyle style = GetFontStyle();
                    if (bItalic)
                        style |= FontStyle.Italic;
                    // new Font throws an ArgumentException when a family lacks the requested
                    // style. The first retry uses Bold, keeping italic if set, and the last
                    // fallback uses the Windows matching family with the selected style.
                    try
                    {
                        _colorFont.Font = new Font(stFont, size, style, GraphicsUnit.Point);
                    }
                    catch
                    {
                        style = FontStyle.Bold;
                        if (bItalic)
                            style |= FontStyle.Italic;
                        try
                        {
                            _colorFont.Font = new Font(stFont, size, style, GraphicsUnit.Point);
                        }
                        catch
                        {
                            _colorFont.Font = new Font(_colorFont.WindowsFontName, size, GetFontStyle(), GraphicsUnit.Point);
                        }
                    }
                }
                else
                {
                    _colorFont.Font = new Font(_colorFont.WindowsFontName, size, GetFontStyle(), GraphicsUnit.Point);
                }
            }

            else
                // create the font
                _colorFont.Font = new Font(_colorFont.FontName, size, GetFontStyle(), GraphicsUnit.Point);
            // example
            _tbExample.Font = _colorFont.Font;
        }

        /// <summary>
        /// fills the list of sizes, which belongs to the selected font
        /// </summary>
        /// <param name="stSizes">size string</param>
        /// <param name="bInit">selection selected mode</param>
        private void FillSizes(string stSizes, bool bInit)
        {
            // Sizes arrive as one '|'-separated string; for example "8|10|12" gives three items.
            string[] offsets = stSizes.Split('|');

            // ListBox vorher leeren
            _lbvFontSize.Items.Clear();


            foreach (string stOffset in offsets)
            {
                // Items stay as text, and SelectFont parses the selected one back into a number.
                _lbvFontSize.Items.Add(stOffset);

                // prüfen, ob das stFont.Size dem gefundenen
                // Eintrag des okcf entspricht,

                double val = 0;
                // Entries that do not parse are still listed but never preselected.
                if (double.TryParse (stOffset, out val))
                {
                    // An exact match on the point size wins; otherwise an entry equal to the
                    // rounded size is selected. A 10.5 pt font selects "10.5" if present, and if
                    // not, Math.Round(10.5) is 10 (round half to even), so "10" is selected. With
                    // several matches the last one stays selected.
                    if (bInit && (Math.Abs(val - _colorFont.Font.SizeInPoints) < 0.0001))
                    {
                        _lbvFontSize.SelectedIndex = _lbvFontSize.Items.Count - 1;
                    }
                    else if (bInit && (Math.Abs(val - Math.Round(_colorFont.Font.SizeInPoints)) < 0.0001))
                    {
                        _lbvFontSize.SelectedIndex = _lbvFontSize.Items.Count - 1;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a localizes string
        /// </summary>
        /// <param name="id">id of the string</param>
        /// <returns>localized string</returns>
        private string GetResourceString(string id)
        {
            // Resolves keys such as "font_bold" to the localized text shown in the style list.
            return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), id);

        }



        /// <summary>
        /// füllt die Style (Schnitte) - Liste
        /// </summary>
        /// <param name="stStyles"></param>
        /// <param name="bInit"></param>
        private void FillStyles(string stStyles, bool bInit)
        {
            // Styles arrive as '|'-separated keys, and each key is shown as its localized text.
            string[] offsets = stStyles.Split('|');

            // ListBox vorher leeren
            _lbvFontStyle.Items.Clear();
            string stStyle = string.Empty;
            if (bInit)
            {
                // Turns the font's style into a key. Bold|Italic prints as "Bold, Italic", which
                // becomes "Bold Italic" without the comma and then "Bold_Italic"; this matches the
                // key "bold_italic" because the comparison ignores case.
                stStyle = _colorFont.Font.Style.ToString();
                stStyle = stStyle.Replace(",", "");
                stStyle = stStyle.Replace(" ", "_");
                // Weight flags replace the FontStyle key, so Light|Italic gives "light_italic".
                if (_additionalFontStyle != FontStyleFlags.None)
                {
                    if ((_additionalFontStyle & FontStyleFlags.Light) == FontStyleFlags.Light)
                        stStyle = "light";
                    else if ((_additionalFontStyle & FontStyleFlags.Medium) == FontStyleFlags.Medium)
                        stStyle = "medium";
                    else if ((_additionalFontStyle & FontStyleFlags.Black) == FontStyleFlags.Black)
                        stStyle = "black";
                    if ((_additionalFontStyle & FontStyleFlags.Italic) == FontStyleFlags.Italic)
                        stStyle += "_italic";
                }
            }
            foreach (string stOffset in offsets)
            {
                string stName = GetResourceString("font_" + stOffset);
                _lbvFontStyle.Items.Add(stName);

                // Matching uses the raw key, not the localized text added to the list.
                if (bInit && string.Compare(stOffset, stStyle, true) == 0)
                {
                    _lbvFontStyle.SelectedIndex = _lbvFontStyle.Items.Count - 1;
                }
            }
        }














        /// <summary>
        /// returns or sets the Config Element
        /// </summary>
        public ColorFontView ColorFontView
        {
            // Returns the working copy itself, so it reflects every edit made in the dialog.
            get { return _colorFont; }

            set
            {
                // Works on a clone, so edits made in the dialog change only the copy and not the
                // object the caller passed in.
                _colorFont = value.Clone();
                // sometimes (Localizable) string only specify the Font object
                // and not the Font name. This is allowed, although it is more useful
                // to store the font name also in the model object
                if (string.IsNullOrEmpty(_colorFont.FontName))
                {
                    // An empty FontName is filled from the Font's name so that the name matching
                    // in ChangeSelection has something to compare.
                    _colorFont.FontName = _colorFont.Font.Name;
                }
                // The guard must be on before ChangeSelection, because the list fills there set
                // SelectedIndex and would otherwise re-enter through the handlers.
                _bInInit = true;
				ChangeSelection(INIT);
                _colorPicker.Color = _colorFont.Color;
                _bInInit = false;
            }
        }

        /// <summary>
        /// Sets if the font color should be hidden;
        /// </summary>
        public bool HideFontColor
        {
            set
            {
                // Only hides the color controls; setting false has no effect.
                if (value == true)
                {
                    _colorPicker.Visible = false;
                    _gbColor.Visible = false;
                }
            }
        }

        /// <summary>
        /// returns a color font view, where the font size is in pixels.
        /// </summary>
        public ColorFontView ColorFontViewInPixels
        {
            get
            {
                // Returns a fresh clone, so the caller's copy does not change with further edits.
                // Only a point-based font, which SelectFont always creates, is rebuilt in pixels;
                // any other unit is returned unchanged.
                ColorFontView view = _colorFont.Clone();
                if (view.Font.Unit == GraphicsUnit.Point)
                {
                    view.Font = new Font(view.Font.Name, Utilities.FontSizePt2Px(view.Font.Size), view.Font.Style, GraphicsUnit.Pixel);
                }
                return view;
            }
        }

        private void _lbvFont_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips the selection changes made while ColorFontView is being set.
            if (_bInInit)
                return;
            ChangeSelection(FONT_LIST);
        }

        private void _lbvFontStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_bInInit)
                return;
            ChangeSelection(FONT_STYLE_LIST);
        }

        private void _lbvFontSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_bInInit)
                return;
            ChangeSelection(FONT_SIZE_LIST);
        }


        private void _colorPicker_SelectedColorChanged(object sender, EventArgs e)
        {
            // Checks for null because the picker can report a change before ColorFontView has been
            // set.
            if (_colorFont != null)
                _colorFont.Color = _colorPicker.Color;
        }
    }
}
