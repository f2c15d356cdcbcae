/*
 * Lets the user pick a colour, either from a list of named style colours shown in a ColorPicker or
 * from a standard ColorDialog opened by a button. SetStyleColors turns each style entry into a
 * three-item array {Color, key, localized key}, and the picker works only with arrays of that
 * shape. Selected colours pass through Utils to convert between those arrays and INamedStyleColor.
 * When the picker reports a change, the control raises its own SelectedColorChanged to weakly held
 * subscribers, with itself as sender.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.VisualElem.Trace.Common
{
    [TypeGuid("{AB22BCDF-AA68-40EC-8D06-54632EADEF56}")]
    public class StyleColorSelectionControl : UserControl, IStyleColorSelectionControl
    {
        #region members

        /// <summary>
        /// Has no getter; it is used only as the parent window when the ColorDialog is shown, and
        /// null is passed through unchanged.
        /// </summary>
        private IWin32Window _owningWindow = null;

        private Button _btSelectColor;
        private ColorPicker _colorPicker;

        /// <summary>
        /// Stays null until the first handler is added, which the raise in
        /// _colorPickerSelectedColorChanged checks for.
        /// </summary>
        private PELTELOR.ElreVia.Utilities.WeakMulticastDelegate _ehSelectedColorChanged;

        private ICollection<IVisualizationStyleEntry> _styleColors;

        private System.ComponentModel.IContainer components = null;

        #endregion // members
    
        #region constructors

        public StyleColorSelectionControl()
        {
            InitializeComponent();
        }

        #endregion // constructors

        #region IStyleColorSelectionControl Members

        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public IWin32Window OwningWindow
        {
            set
            {
                _owningWindow = value;
            }
        }

        public void SetStyleColors(ICollection<IVisualizationStyleEntry> styleColors)
        {
            // The collection is kept even when null or empty, because SetSelectedNamedColor needs
            // it later; in that case the picker's existing NamedColors are left as they were.
            _styleColors = styleColors;

            if (null != styleColors && 0 < styleColors.Count)
            {
                int i = 0;
                // Holds one triple per entry, in enumeration order; for example, three entries
                // give indices 0, 1 and 2.
                Object[][] namedColors = new object[styleColors.Count][];
                foreach (IVisualizationStyleEntry item in styleColors)
                {
                    // Each entry's Value must be a boxed Color, or this cast throws.
                    Color color = (Color)item.Value;
                    namedColors[i] = new object[] { color, item.Key, item.LocalizedKey };
                    ++i;
                }
                _colorPicker.NamedColors = namedColors;
            }
        }

        public INamedStyleColor SelectedNamedColor
        {
            get
            {
                object[] selectedNameColor = _colorPicker.SelectedNamedColor;
                return Utils.DeriveNamedStyleColorFromNamedColorArray(selectedNameColor);
            }
        }

        public void SetSelectedNamedColor(INamedStyleColor color, int iColor)
        {
            // Resolves color and iColor against the stored style list before converting the result
            // into the picker's triple form.
            INamedStyleColor namedColor = Utils.DeriveNamedStyleColor(this._styleColors, color, iColor);
            _colorPicker.SelectedNamedColor = Utils.DeriveNamedColorArrayFromNamedStyleColor(namedColor);
        }

        public event EventHandler SelectedColorChanged
        {
            add
            {
                _ehSelectedColorChanged = PELTELOR.ElreVia.Utilities.WeakMulticastDelegate.CombineUnique(_ehSelectedColorChanged, value);
            }
            remove
            {
                _ehSelectedColorChanged = PELTELOR.ElreVia.Utilities.WeakMulticastDelegate.Remove(_ehSelectedColorChanged, value);
            }
        }

        #endregion

        #region event handlers

        private void _colorPickerSelectedColorChanged(Object sender, EventArgs e)
        {
            if (null != _ehSelectedColorChanged)
            {
                // Arguments are passed as an object array, so subscribers receive this control,
                // not the picker, as sender.
                _ehSelectedColorChanged.Invoke(new object[] { this, EventArgs.Empty });
            }
        }
                
        private void _btSelectColor_Click(Object sender, EventArgs e)
        {
            ColorDialog dialog = new ColorDialog();

            // The dialog starts from the selected triple's colour only when the triple is well
            // formed; otherwise it uses the picker's Color, which InitializeComponent sets to
            // Black.
            object[] selectedNamedColor = _colorPicker.SelectedNamedColor;
            if (null != selectedNamedColor
                && 3 == selectedNamedColor.Length
                && selectedNamedColor[0] is Color
                )
            {
                dialog.Color = (Color)selectedNamedColor[0];
            }
            else
            {
                dialog.Color = _colorPicker.Color;
            }

            if (DialogResult.OK == dialog.ShowDialog(_owningWindow))
            {
                // Builds a triple with the same layout as SetStyleColors: the colour, its
                // Color.Name, and a display name.
                selectedNamedColor = new object[3];
                selectedNamedColor[0] = dialog.Color;
                selectedNamedColor[1] = dialog.Color.Name;
                Color knownColor = KnownColorFinder.Instance.FindKnownColor(dialog.Color.ToArgb());
                // Color.Empty means no known colour has this ARGB value, so a user-defined name is
                // used instead.
                if (System.Drawing.Color.Empty == knownColor)
                {
                    selectedNamedColor[2] = Utils.GetUserDefinedColorName(dialog.Color);
                }
                else
                {
                    selectedNamedColor[2] = knownColor.Name;
                }
                _colorPicker.SelectedNamedColor = selectedNamedColor;
            }
        }

        #endregion // event handlers

        #region generated designer code

        /// <summary>
        /// Disposes the designer's component container before the base class releases the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StyleColorSelectionControl));
            this._btSelectColor = new System.Windows.Forms.Button();
            this._colorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
            this.SuspendLayout();
            // 
            // _btSelectColor
            // 
            resources.ApplyResources(this._btSelectColor, "_btSelectColor");
            this._btSelectColor.Name = "_btSelectColor";
            this._btSelectColor.UseVisualStyleBackColor = true;
            this._btSelectColor.Click += new System.EventHandler(this._btSelectColor_Click);
            // 
            // _colorPicker
            // 
            resources.ApplyResources(this._colorPicker, "_colorPicker");
            this._colorPicker.Color = System.Drawing.Color.Black;
            this._colorPicker.Name = "_colorPicker";
            this._colorPicker.SelectedNamedColor = null;
            this._colorPicker.SelectedColorChanged += new System.EventHandler(this._colorPickerSelectedColorChanged);
            // 
            // StyleColorSelectionControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._colorPicker);
            this.Controls.Add(this._btSelectColor);
            this.Name = "StyleColorSelectionControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }

        #endregion
    }
}
