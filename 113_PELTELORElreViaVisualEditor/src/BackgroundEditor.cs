/*
 * A modal dialog that edits the background settings of a visual object: a bitmap id, a plain or
 * named color, and flags for using the bitmap, the color and a gradient. The caller constructs the
 * form, calls Initialize with the editor and the current settings, shows it, and then reads the
 * result properties. Initialize fills the color picker's palette from the active style or from a
 * target constraint, stores the start color, and can swap the bitmap text box for an image pool
 * editor control. OnLoad then selects the stored color in the picker, and UpdateControlStates
 * enables controls to match the check boxes.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualEditor
{
	[AssociatedOnlineHelpTopicAttribute(@"core.VisualCommands.VisualCommands.chm::/Background.htm")]
	public class BackgroundEditor : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox textBoxBitmap;
		private IPropertyViewEditor _editorBitmapId;
		private IPropertyViewNodeDescription _nodeDesc;
		private Control _controlImageEditor;
		/// <summary>
		/// Initialize resolves this id through ComponentManager; when the instance is not an
		/// IPropertyViewEditorFactory, the plain text box stays in use for the bitmap id.
		/// </summary>
		public static readonly Guid InputAssistantImagePoolEditorFactory = new Guid("{223B7D5B-2032-4C55-B1FA-71D6345C523F}"); // Image pool editor factory.
		public static readonly Guid GRADIENT_EDITOR_DIALOG = new Guid("{524B1E30-EA82-4816-B96D-47FDCF672363}"); // Gradient editor dialog.
		public static readonly Guid GRADIENT_EDITOR_CONTROL = new Guid("{2760E4CB-FB2D-4487-924C-A24B641EE412}"); // Gradient editor control.
		/// <summary>
		/// Key under which the color dialog's custom colors are loaded and stored through
		/// OptionHelper, so they are kept between openings.
		/// </summary>
		internal static readonly Guid OPTION_GUID = new Guid("{51F0B2B4-504E-4790-AFD5-A15C12763EF7}");

		public BackgroundEditor()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Searches _targetConstraints in order by exact, case-sensitive Name and returns the first
		/// match. It returns null when the array is null or nothing matches, so Initialize must
		/// have set _targetConstraints before this is called.
		/// </summary>
		IVisualElemTargetConstraint FindTargetConstraint(string stConstaint)
		{
			if (_targetConstraints != null)
			{
				foreach (IVisualElemTargetConstraint constraint in _targetConstraints)
				{
					if (constraint.Name.Equals(stConstaint))
						return constraint;
				}
			}
			return null;
		}

		/// <summary>
		/// Builds named-color entries from the style's color entries and skips any entry with the
		/// "hide" attribute. It returns null rather than an empty array, so Initialize then leaves
		/// the picker's NamedColors unset.
		/// </summary>
		object[][] DeriveNamedColors(System.Collections.Generic.ICollection<IVisualizationStyleEntry> colors, IVisualElemTargetConstraint optColorConstraints)
		{
			System.Collections.Generic.List<object[]> entries = new System.Collections.Generic.List<object[]>();
			Color[] constraintColors = (optColorConstraints != null) ? optColorConstraints.Tag as Color[] : null;
			foreach (IVisualizationStyleEntry color in colors)
			{
				System.Diagnostics.Debug.Assert(color.Type == VisualizationStyleEntryType.Color, "color.Type == VisualizationStyleEntryType.Color");

				// ignore some keys
				bool bHide = color.HasAttribute("hide");
				if (!bHide)
				{
					Color cVal = (Color) color.Value;
					// With no constraint every visible color is kept; otherwise only colors found
					// in the constraint's Color[] Tag are kept. For example, style colors Red and
					// Green with constraint colors {Red, Blue} keep only Red.
					if (optColorConstraints == null || Array.FindIndex(constraintColors, cConstraint => (cConstraint == cVal)) >= 0)
						entries.Add((object[]) NamedColorHelper.CreateNamedColor((Color) color.Value, color.Key, color.LocalizedKey));
				}
			}
			if (entries.Count == 0)
				return null;
			return entries.ToArray();
		}

		/// <summary>
		/// Must run before the form loads, because OnLoad reads the _color, _namedColor and _style
		/// values set here. A style-derived palette is tried first; the raw constraint colors are
		/// used only when there is no active style.
		/// </summary>
		public void Initialize(VisualEditor editor, int nProjectHandle, Guid objectGuid, IBackgroundSettings bgSettings)
		{
			_style = editor.EditorContext.CurrentlyActiveStyle;
			_targetConstraints = editor.EditorContext.TargetConstraints;
			if (_style != null)
			{
				IVisualElemTargetConstraint optColorConstraints = this.FindTargetConstraint("TargetColors");
				_namedColors = DeriveNamedColors(Common.StyleUtilities.FilterStyleEntries(_style, VisualizationStyleEntryType.Color), optColorConstraints);
			}
			else
			{
				IVisualElemTargetConstraint constraint = this.FindTargetConstraint("TargetColors");
				if (constraint != null)
					_targetColors = constraint.Tag;
			}

			// Named colors take precedence over plain target colors; with neither, the picker
			// keeps its own default palette.
			if (_namedColors != null)
				colorPicker.NamedColors = _namedColors;
			else if (_targetColors != null)
				colorPicker.Colors = (Color[]) _targetColors;

			if (bgSettings is IBackgroundSettings2)
			{
				_namedColor = ((IBackgroundSettings2) bgSettings).NamedBackgroundColor;
			}

			// When the choice is restricted to target colors, the button that opens the free color
			// dialog is hidden.
			if (_targetColors != null)
			{
				_btColor.Visible = false;
			}
			// hide gradient and color controls
			_rbColor.Visible = false;
			_rbGradient.Visible = false;
			_btGradient.Visible = false;

			//Image Pool
			textBoxBitmap.Text = bgSettings.BackgroundBitmapId;
			_color = bgSettings.BackgroundColor;
			_cbBitmap.Checked = bgSettings.UseBackgroundBitmap;
			_cbUseBgColor.Checked = bgSettings.UseBackgroundColor;
			// The color radio button first mirrors the use-color check box; for
			// IBackgroundSettings2 the gradient flag then decides between the two radio buttons.
			_rbColor.Checked = _cbUseBgColor.Checked;
			
			if (bgSettings is IBackgroundSettings2)
			{
				if (((IBackgroundSettings2)bgSettings).UseBackgroundGradient)
				{
					_rbGradient.Checked = true;
					_rbColor.Checked = false;
				}
				else
				{
					_rbGradient.Checked = false;
					_rbColor.Checked = true;
				}
			}

			// Copies the text box's value, font, bounds, colors and alignment, so the embedded
			// editor takes the text box's place and look.
			IPropertyViewNodeDescription nodeDesc = new PropertyViewNodeDescription(bgSettings.BackgroundBitmapId,
				textBoxBitmap.Font, textBoxBitmap.Bounds, textBoxBitmap.ForeColor, textBoxBitmap.BackColor, textBoxBitmap.TextAlign);
			_nodeDesc = nodeDesc;
			if (ComponentManager.Singleton.CreateInstance(InputAssistantImagePoolEditorFactory) is IPropertyViewEditorFactory editorFactory)
			{
				_editorBitmapId = editorFactory.CreatePropertyViewEditor(objectGuid);
				bool dummy = false;
				_controlImageEditor = _editorBitmapId.BeginEdit(nodeDesc, 1, '\0', ref dummy);
				SuspendLayout();
				_controlImageEditor.Visible = true;
				// The editor control goes into the image group box, and the text box is hidden
				// afterwards, so only the editor control is visible there.
				Controls.Remove(_gbImageSettings);
				_gbImageSettings.Controls.Add(_controlImageEditor);
				Controls.Add(_gbImageSettings);
				ResumeLayout(true);
				PerformLayout();
				textBoxBitmap.Visible = false;
			}
			// Applies the enabling rules once all state is loaded; the embedded editor control
			// exists only from this point on.
			UpdateControlStates();
		}

		#region member declarations

		/// <summary>
		/// Stays null when there is no style-derived palette; BackgroundNamedColor then returns
		/// null.
		/// </summary>
		private object[][] _namedColors = null;
		private object _targetColors = null;
		private IVisualizationStyle _style = null;
		/// <summary>
		/// ARGB value from the incoming settings; OnLoad applies it only when no named color is
		/// stored.
		/// </summary>
		private int _color = 0;
		/// <summary>
		/// May hold a Color, a named-color object array or another value; OnLoad checks its type to
		/// decide how to restore it.
		/// </summary>
		private Object _namedColor = null;
		private IVisualElemTargetConstraint[] _targetConstraints = null;

		#endregion

		#region properties

		/// <summary>
		/// When the embedded editor exists, each read calls AcceptEdit on it and returns the result
		/// of ToString; otherwise it returns the text box's text.
		/// </summary>
		public string BackgroundBitmapId
		{
			get
			{
				if (_editorBitmapId != null)
					return _editorBitmapId.AcceptEdit(_nodeDesc, _controlImageEditor).ToString();
				else
					return textBoxBitmap.Text;
			}
		}

		/// <summary>
		/// For example, opaque red gives ARGB 0xFFFF0000, which is -65536 as an int.
		/// </summary>
		public int BackgroundColor
		{
			get
			{
				return colorPicker.Color.ToArgb();
			}
		}

		/// <summary>
		/// Returns the picker's selected entry only when a named palette was set up in Initialize;
		/// otherwise it returns null, even if the picker holds a selection.
		/// </summary>
		public Object BackgroundNamedColor
		{
			get
			{
				if(_namedColors != null)
				{
					object[] colorEntry = colorPicker.SelectedNamedColor;
					if (colorEntry != null)
						return colorEntry;
				}
				return null;
			}
		}


		public bool UseBackgroundColor
		{
			get
			{
				return _cbUseBgColor.Checked;
			}
		}

		public bool UseBackgroundBitmap
		{
			get
			{
				return _cbBitmap.Checked;
			}
		}

		public bool UseBackgroundGradient
		{
			get
			{
				return _rbGradient.Checked;
			}
		}

		public GradientView BackgroundGradient
		{
			get
			{
				return _gradientView;
			}
		}
		#endregion

		#region evhandler

		/// <summary>
		/// Restores the start color once the form's controls exist, which needs Initialize to have
		/// run first.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// start with the integer color; a named color takes precedence
			object colorEntry = _color;
			if (_namedColor != null)
				colorEntry = _namedColor;
			if (colorEntry is int)
			{
				// color is an integer ARGB value
				colorPicker.Color = Color.FromArgb(_color);
			}
			// For example, with _namedColor null and _color -16777216, colorEntry is an int and
			// the picker is set to opaque black.
			if (colorEntry is Color)
			{
				// color is an unnamed
				colorPicker.Color = (Color) colorEntry;
			}
			else if (NamedColorHelper.IsNamedColor(colorEntry))
			{
				// color is a named color
				colorPicker.SelectedNamedColor = (object[]) colorEntry;
			}
			else if (colorEntry is object[] && _style != null)
			{
				object[] colorEntries = colorEntry as object[];
				// Slot 0 holds the entry's color; black is put in an empty slot so the entry stays
				// valid when the style lookup below fails.
				if (colorEntries[0] == null)
					colorEntries[0] = Color.Black; // ensure we've got a valid color in the entry for restoring old edit data in IBackgroundSettings2.BackgroundNamedColor

				// try to restore the NamedColor with the previously saved name and color of the current style
				IVisualizationStyleEntry entry;
				// Looks up the stored entry's canonical name in the current style. If a color
				// entry exists there, slot 0 takes the style's current value and the picker
				// selects the entry; otherwise the picker's selection is left as it was.
				if (_style.TryGetEntry(NamedColorHelper.GetCanonicalName((object[]) colorEntry), out entry) && entry.Type == VisualizationStyleEntryType.Color)
				{
					colorEntries[0] = (Color) entry.Value; // initialize with the current color of the style
					colorPicker.SelectedNamedColor = colorEntries;
				}
			}
			// remember the color type as a hint when to save as IBacksgroundSettings2.NamedColor
			colorPicker.Tag = (colorEntry != null ? colorEntry.GetType() : null);
		}

		#endregion
		
		#region member cleanup

		/// <summary>
		///   Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Container components are disposed only on an explicit dispose, not when finalizing.
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region  Windows Form Designer generated code 

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(BackgroundEditor));
			this.textBoxBitmap = new System.Windows.Forms.TextBox();
			this._btnOk = new System.Windows.Forms.Button();
			this._btnCancel = new System.Windows.Forms.Button();
			this.colorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this._cbBitmap = new System.Windows.Forms.CheckBox();
			this._gbColorSettings = new System.Windows.Forms.GroupBox();
			this._cbUseBgColor = new System.Windows.Forms.CheckBox();
			this._btGradient = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this._btColor = new System.Windows.Forms.Button();
			this._rbGradient = new System.Windows.Forms.RadioButton();
			this._rbColor = new System.Windows.Forms.RadioButton();
			this._gbImageSettings = new System.Windows.Forms.GroupBox();
			this._gbColorSettings.SuspendLayout();
			this._gbImageSettings.SuspendLayout();
			this.SuspendLayout();
			// 
			// textBoxBitmap
			// 
			resources.ApplyResources(this.textBoxBitmap, "textBoxBitmap");
			this.textBoxBitmap.Name = "textBoxBitmap";
			// 
			// _btnOk
			// 
			this._btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this._btnOk, "_btnOk");
			this._btnOk.Name = "_btnOk";
			// 
			// _btnCancel
			// 
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this._btnCancel, "_btnCancel");
			this._btnCancel.Name = "_btnCancel";
			// 
			// colorPicker
			// 
			this.colorPicker.Color = System.Drawing.Color.Black;
			resources.ApplyResources(this.colorPicker, "colorPicker");
			this.colorPicker.Name = "colorPicker";
			this.colorPicker.SelectedNamedColor = null;
			// 
			// _cbBitmap
			// 
			resources.ApplyResources(this._cbBitmap, "_cbBitmap");
			this._cbBitmap.Name = "_cbBitmap";
			this._cbBitmap.UseVisualStyleBackColor = true;
			this._cbBitmap.CheckedChanged += new System.EventHandler(this._cbBitmap_CheckedChanged);
			// 
			// _gbColorSettings
			// 
			this._gbColorSettings.Controls.Add(this._cbUseBgColor);
			this._gbColorSettings.Controls.Add(this._btGradient);
			this._gbColorSettings.Controls.Add(this.panel1);
			this._gbColorSettings.Controls.Add(this._btColor);
			this._gbColorSettings.Controls.Add(this._rbGradient);
			this._gbColorSettings.Controls.Add(this._rbColor);
			this._gbColorSettings.Controls.Add(this.colorPicker);
			resources.ApplyResources(this._gbColorSettings, "_gbColorSettings");
			this._gbColorSettings.Name = "_gbColorSettings";
			this._gbColorSettings.TabStop = false;
			// 
			// _cbUseBgColor
			// 
			resources.ApplyResources(this._cbUseBgColor, "_cbUseBgColor");
			this._cbUseBgColor.Name = "_cbUseBgColor";
			this._cbUseBgColor.UseVisualStyleBackColor = true;
			this._cbUseBgColor.CheckedChanged += new System.EventHandler(this._cbUseBgColor_CheckedChanged);
			// 
			// _btGradient
			// 
			resources.ApplyResources(this._btGradient, "_btGradient");
			this._btGradient.Name = "_btGradient";
			this._btGradient.UseVisualStyleBackColor = true;
			this._btGradient.Click += new System.EventHandler(this._btGradient_Click);
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// _btColor
			// 
			resources.ApplyResources(this._btColor, "_btColor");
			this._btColor.Name = "_btColor";
			this._btColor.UseVisualStyleBackColor = true;
			this._btColor.Click += new System.EventHandler(this._btColor_Click);
			// 
			// _rbGradient
			// 
			resources.ApplyResources(this._rbGradient, "_rbGradient");
			this._rbGradient.Name = "_rbGradient";
			this._rbGradient.TabStop = true;
			this._rbGradient.UseVisualStyleBackColor = true;
			this._rbGradient.CheckedChanged += new System.EventHandler(this._rbGradient_CheckedChanged);
			// 
			// _rbColor
			// 
			resources.ApplyResources(this._rbColor, "_rbColor");
			this._rbColor.Name = "_rbColor";
			this._rbColor.TabStop = true;
			this._rbColor.UseVisualStyleBackColor = true;
			this._rbColor.CheckedChanged += new System.EventHandler(this._rbColor_CheckedChanged);
			// 
			// _gbImageSettings
			// 
			this._gbImageSettings.Controls.Add(this._cbBitmap);
			this._gbImageSettings.Controls.Add(this.textBoxBitmap);
			resources.ApplyResources(this._gbImageSettings, "_gbImageSettings");
			this._gbImageSettings.Name = "_gbImageSettings";
			this._gbImageSettings.TabStop = false;
			// 
			// BackgroundEditor
			// 
			this.AcceptButton = this._btnOk;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this._btnCancel;
			this.Controls.Add(this._gbImageSettings);
			this.Controls.Add(this._gbColorSettings);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BackgroundEditor";
			this.ShowInTaskbar = false;
			this._gbColorSettings.ResumeLayout(false);
			this._gbColorSettings.PerformLayout();
			this._gbImageSettings.ResumeLayout(false);
			this._gbImageSettings.PerformLayout();
			this.ResumeLayout(false);

		}

		private void _cbBitmap_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void _cbColor_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		/// <summary>
		/// Derives the enabled states from the check boxes: the picker, both radio buttons and both
		/// buttons follow use-color, while the text box and embedded editor follow use-bitmap.
		/// Initialize and the wired check box and radio button handlers call it.
		/// </summary>
		private void UpdateControlStates()
		{
			colorPicker.Enabled = UseBackgroundColor;

			textBoxBitmap.Enabled = this.UseBackgroundBitmap;
			if (_controlImageEditor != null)
				_controlImageEditor.Enabled = UseBackgroundBitmap;

			_rbColor.Enabled = _cbUseBgColor.Checked;
			_rbGradient.Enabled = _cbUseBgColor.Checked;
			_btColor.Enabled = _cbUseBgColor.Checked;
			_btGradient.Enabled = _cbUseBgColor.Checked;
		}

		/// <summary>
		/// Opens a standard ColorDialog seeded with the picker's current color and any custom
		/// colors stored under OPTION_GUID.
		/// </summary>
		private void _btColor_Click(object sender, EventArgs e)
		{
			ColorDialog dlg = new ColorDialog();

			dlg.Color = colorPicker.Color;
			int[] customColors = null;

			customColors = OptionHelper.GetColorEditorCustomColors(OPTION_GUID);
			if (customColors != null)
				dlg.CustomColors = customColors;

			if (dlg.ShowDialog(this) == DialogResult.OK)
				colorPicker.Color = dlg.Color;

			// Stored whatever the dialog result, so custom colors defined before Cancel are kept
			// too.
			OptionHelper.SetColorEditorCustomColors(OPTION_GUID, dlg.CustomColors);

		}

		/// <summary>
		/// Shows the gradient dialog created through the component manager, seeded with the current
		/// gradient. On OK it stores the returned gradient and redraws the gradient control.
		/// </summary>
		private void _btGradient_Click(object sender, EventArgs e)
		{
			Form dlg = ComponentManager.Singleton.CreateInstance(GRADIENT_EDITOR_DIALOG) as Form;

			IGradientDialog gradDlg = dlg as IGradientDialog;
			gradDlg.Initialize(_gradientView);

			if (dlg.ShowDialog(this) == DialogResult.OK)
			{
				_gradientView = gradDlg.Gradient;
				_gradientControl.Initialize(_gradientView);
				((Control) _gradientControl).Invalidate();
				this.Update();
			}
		}

		private void _cbUseBgColor_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void _rbColor_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void _rbGradient_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private System.Windows.Forms.Button _btnOk;
		private System.Windows.Forms.Button _btnCancel;
		private PELTELOR.ElreVia.Controls.Controls.ColorPicker colorPicker;
		private System.Windows.Forms.CheckBox _cbBitmap;
		private System.Windows.Forms.GroupBox _gbColorSettings;
		private System.Windows.Forms.RadioButton _rbGradient;
		private System.Windows.Forms.RadioButton _rbColor;
		private System.Windows.Forms.Button _btColor;
		private System.Windows.Forms.Button _btGradient;
		private System.Windows.Forms.Panel panel1;
		private GradientView _gradientView;
		private IGradientControl _gradientControl;
		private System.Windows.Forms.CheckBox _cbUseBgColor;
		private System.Windows.Forms.GroupBox _gbImageSettings;
		private System.ComponentModel.Container components = null;
		#endregion
	}

	#region helper classes
	/// <summary>
	/// Fixed holder that hands the bitmap id and the replaced text box's appearance to the property
	/// view editor in BeginEdit and AcceptEdit.
	/// </summary>
	internal class PropertyViewNodeDescription : IPropertyViewNodeDescription
	{
		public PropertyViewNodeDescription(object obj, Font font, Rectangle bounds, Color cForeColor, Color cBackColor, HorizontalAlignment alignment)
		{
			_value = obj;
			_font = font;
			_bounds = bounds;
			_cBackColor = cBackColor;
			_cForeColor = cForeColor;
			_alignment = alignment;
		}

		public object Value
		{
			get
			{
				return _value;
			}
		}

		public Rectangle Bounds
		{
			get
			{
				return _bounds;
			}
		}

		public Font Font
		{
			get
			{
				return _font;
			}
		}

		public Color BackColor
		{
			get
			{
				return _cBackColor;
			}
		}

		public Color ForeColor
		{
			get
			{
				return _cForeColor;
			}
		}

		public HorizontalAlignment Alignment
		{
			get
			{
				return _alignment;
			}
		}

		private object _value;
		private Font _font;
		private Rectangle _bounds = new Rectangle();
		private Color _cBackColor = Color.Black;
		private Color _cForeColor = Color.White;
		private HorizontalAlignment _alignment;

	}
	#endregion
}
