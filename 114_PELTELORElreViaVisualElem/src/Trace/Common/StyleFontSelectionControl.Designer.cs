using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualElem.Trace.Common
{
    public class StyleFontSelectionControl : global::System.Windows.Forms.UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private global::System.Windows.Forms.IWin32Window _owningWindow;
        private IFontPicker _fontPicker;
        private WeakMulticastDelegate _ehSelectedFontChanged;

        public StyleFontSelectionControl()
        {
            InitializeComponent();
        }

        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public global::System.Windows.Forms.IWin32Window OwningWindow
        {
            set { _owningWindow = value; }
        }

        public void SetStyleFonts(global::System.Collections.Generic.ICollection<IVisualizationStyleEntry> styleFonts)
        {
            global::System.Windows.Forms.UserControl control = null;
            if (null == _fontPicker)
            {
                _fontPicker = APEnvironment.CreateFontPicker();
                control = _fontPicker as global::System.Windows.Forms.UserControl;
                if (null != control)
                {
                    SuspendLayout();
                    Controls.Remove(_fontPickerPlaceholder);
                    _fontPickerPlaceholder.Visible = false;
                    control.Anchor = _fontPickerPlaceholder.Anchor;
                    control.Location = _fontPickerPlaceholder.Location;
                    global::System.Drawing.Size controlSize = _fontPickerPlaceholder.Size;
                    ++controlSize.Height;
                    control.Size = controlSize;
                    control.TabIndex = _fontPickerPlaceholder.TabIndex;
                    control.Visible = true;
                    Controls.Add(control);
                    ResumeLayout(false);
                }
            }
            if (null != _fontPicker)
            {
                if (null != styleFonts)
                {
                    global::System.Collections.Generic.List<INamedFontDescription> namedStyleFonts = new global::System.Collections.Generic.List<INamedFontDescription>();
                    foreach (IVisualizationStyleEntry styleFont in styleFonts)
                    {
                        namedStyleFonts.Add(new NamedStyleFont(styleFont));
                    }
                    _fontPicker.Initialize(namedStyleFonts);
                }
                _fontPicker.SelectedFontChanged -= new global::System.EventHandler(OnSelectedFontChanged);
                _fontPicker.SelectedFontChanged += new global::System.EventHandler(OnSelectedFontChanged);
            }
        }

        internal IFontPicker FontPicker
        {
            get { return _fontPicker; }
        }

        internal event global::System.EventHandler SelectedFontChanged
        {
            add { _ehSelectedFontChanged = WeakMulticastDelegate.CombineUnique(_ehSelectedFontChanged, value); }
            remove { _ehSelectedFontChanged = WeakMulticastDelegate.Remove(_ehSelectedFontChanged, value); }
        }

        private void OnSelectedFontChanged(object sender, global::System.EventArgs e)
        {
            if (null != _ehSelectedFontChanged)
            {
                _ehSelectedFontChanged.Invoke(new object[] { this, global::System.EventArgs.Empty });
            }
        }

        private void _btSelectFont_Click(object sender, global::System.EventArgs e)
        {
            global::System.Windows.Forms.FontDialog dialog = new global::System.Windows.Forms.FontDialog();
            dialog.ShowEffects = true;
            if (null != _fontPicker)
            {
                INamedFontDescription currentFont = _fontPicker.NamedFontSelection;
                dialog.Font = new System.Drawing.Font(((IFontDescription)currentFont).Name, (float)((IFontDescription)currentFont).Size, ((IFontDescription)currentFont).Style, global::System.Drawing.GraphicsUnit.Pixel);
            }
            if (global::System.Windows.Forms.DialogResult.OK == dialog.ShowDialog(_owningWindow))
            {
                INamedFontDescription newFont = new ExplicitFontDescription(dialog.Font);
                if (null != _fontPicker)
                {
                    _fontPicker.NamedFontSelection = newFont;
                }
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StyleFontSelectionControl));
            this._btSelectFont = new System.Windows.Forms.Button();
            this._fontPickerPlaceholder = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // _btSelectFont
            // 
            resources.ApplyResources(this._btSelectFont, "_btSelectFont");
            this._btSelectFont.Name = "_btSelectFont";
            this._btSelectFont.UseVisualStyleBackColor = true;
            this._btSelectFont.Click += new System.EventHandler(this._btSelectFont_Click);
            // 
            // _fontPickerPlaceholder
            // 
            resources.ApplyResources(this._fontPickerPlaceholder, "_fontPickerPlaceholder");
            this._fontPickerPlaceholder.Name = "_fontPickerPlaceholder";
            // 
            // StyleFontSelectionControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._fontPickerPlaceholder);
            this.Controls.Add(this._btSelectFont);
            this.Name = "StyleFontSelectionControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }

        #endregion

        private global::System.Windows.Forms.Button _btSelectFont;
        private System.Windows.Forms.ComboBox _fontPickerPlaceholder;
    }
}
