using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.VisualElem {
   [TypeGuid("{FA491DB2-51FF-4bc1-9CD0-CE8C94FF6216}")]//Canonical{FA491DB2-51FF-4bc1-9CD0-CE8C94FF6216}
   [StorageVersion("3.4.4.0")]
   [DebuggerDisplay("NamedStyleColor {_stCanonicalName}: {_color}")]
   public class NamedStyleColor : GenericObject2, INamedStyleColor2
   {
      #region devinterface
      
      /// <summary>
      /// <!-- INamedStyleColor.OriginalColor -->
      /// The original color at the point of time where the style object is created. This member is to be used when the assigned fallback value is the color itself.
      /// </summary>
      public System.Drawing.Color OriginalColor { get { return _color; } }

      /// <summary>
      /// <!-- INamedStyleColor2.FallbackValue -->
      /// The fallback value of the style object.
      /// </summary>
      public object FallbackValue {
         // Reinterprets the signed ARGB value as unsigned, so opaque white (-1) becomes
         // 0xFFFFFFFF.
         get { return (uint)_color.ToArgb(); }
      }

      /// <summary>
      /// <!-- INamedStyleObject.CanonicalName --> The canonical name of the this object. This name is used by the ICS based visualization to identify objects of type INamedFrontStyleObject within
      /// style collections.
      /// </summary>
      public string CanonicalName { get { return _stCanonicalName; } }

      /// <summary>
      /// <!-- INamedStyleColor2.SetCanonicalName -->
      /// Redefines the <see cref="CanonicalName">canonical name</see> of the <see cref="INamedStyleObject">stylesheet object</see>.
     /// </summary>
     /// <param name="stCanonincalName">
     /// <!-- .SetCanonicalName().stCanonicalName -->
     /// The new <see cref="CanonicalName">canonical name</see> of the <see cref="INamedStyleObject">stylesheet object</see>.
     /// </param>
      public void SetCanonicalName(string stCanonincalName) {
         // Null is accepted here, unlike in the constructor.
         _stCanonicalName = stCanonincalName;
      }

      public void SetFallbackColor(System.Drawing.Color FallbackColor) {
         _color = FallbackColor;
      }

      #endregion
      #region implementation
      private System.Drawing.Color _color;
      [DefaultDuplication(DuplicationMethod.Deep)]
      [DefaultSerialization("CanonicalName")]
      [StorageVersion("3.4.4.0")]
      string _stCanonicalName;

      #endregion

      #region Constructors
      public NamedStyleColor() {		
      }

      /// <summary>
      /// A null canonical name is rejected; the color is stored as given.
      /// </summary>
      public NamedStyleColor(System.Drawing.Color c, string stCanonicalName) {
         if (stCanonicalName == null)
            throw new ArgumentNullException("stCanonicalName");
         _color = c;
         _stCanonicalName = stCanonicalName;
      }
      #endregion
      #region Serialization
      /// <summary>
      /// Serialization of the int represented color. This member is not part of the API per se.
      /// </summary>
      [DefaultDuplication(DuplicationMethod.Deep)]
      [DefaultSerialization("Color")]
      [StorageVersion("3.4.4.0")]
      private int SerializeColor {
         // Stored as ARGB only, so a named color comes back after loading as a plain color with
         // the same ARGB value and loses its name.
         get { return _color.ToArgb(); }
         set { _color = System.Drawing.Color.FromArgb(value); }
      }
      #endregion
      public override string ToString() {
         return string.Format("{0}, {1}", CanonicalName, OriginalColor);
      }
	}

	[TypeGuid("{896A5E54-96C3-433b-96D2-4F1442FEF591}")]//Canonical{896A5E54-96C3-433b-96D2-4F1442FEF591}
	[StorageVersion("3.4.4.0")]
	[DebuggerDisplay("FontDescription: {_stFontName}, {_iFontSize}")]
	public class FontDescription : GenericObject2, IFontDescription3, IAdditionalFontStyle {
		#region devinferface

		/// <summary>
		/// <!-- IFontDescription.Color -->
		/// The color represented as an uint value with layout (A)RGB
		/// </summary>
		public object Color {
			// A named color takes priority over the explicit color while it is set.
			get { 
				if (_NamedColor != null)
					return _NamedColor;
				return _Color; }
			internal set {
				// An explicit color clears any named color so the getter returns the new value.
				if (value is System.Drawing.Color) {
					_NamedColor = null;
					_Color = (System.Drawing.Color)value;}
				else if(value is NamedStyleColor) {
					// The explicit color is left unchanged and becomes visible again once the
					// named color is cleared.
					_NamedColor = (NamedStyleColor)value;
                }
                else{
                    // Any other value, including null or a uint, resets to black.
                    _NamedColor = null;
                    _Color = DEFAULT_EXPLICITCOLOR;
                }
            }
         
		}

		/// <summary>
		/// <!-- IFontDescription2.SetColor -->
		/// This procedure overwrites the color information. The parameter objColor can either be an 
		/// ObjectIDInt representing an uint color in the layout ARGB or an item of type
		/// INamedStyleColor2. For more information see <see cref="FontDescription">FontDescription members</see> .
		/// </summary>
		/// <param name="objColor"></param>
		public void SetColor(object objColor) {
			Color = objColor;
		}

		/// <summary>
		/// <!-- IFontDescription.Name -->
		/// The Windows GDI+ name of the font
		/// </summary>
		public string Name { get { return _stFontName; } }
		
		/// <summary>
		/// <!-- IFontDescription.Style -->
		/// The <see cref="System.Drawing.FontStyle">font style of type <c>System.Drawing.FontStyle</c> </see>.
		/// </summary>
		public System.Drawing.FontStyle Style { get { return _fontStyle; }}
		
		/// <summary>
		/// <!-- IFontDescription.Size -->
		/// Size of the font in points
		/// </summary>
		public int Size { get { return _iFontSize; } }
		/// <summary>
		/// <c>SetFontProperties</c> overwrites the current font size, style and the fonts name.
		/// </summary>
		/// <param name="stFontName">
		/// <!-- .SetFontProperties().stFontName -->
		/// The new GDI+ font name
		/// </param>
		/// <param name="fontstyle">
		/// <!-- .SetFontProperties().fontstyle -->
		/// The new font style to be set
		/// </param>
		/// <param name="iFontSize">
		/// <!-- .SetFontProperties().iFontSize -->
		/// The new size of the next in points
		/// </param>
		public void SetFontProperties(string stFontName, System.Drawing.FontStyle fontstyle, int iFontSize) {
			// Null names are rejected; size and style are not checked.
			if (stFontName == null) {
				throw new ArgumentNullException("stFontName");
			}
			_stFontName = stFontName;
			_fontStyle = fontstyle;
			_iFontSize = iFontSize;
		}

      public double DoubleFontSize
      {
         get { return _dFontSize; }
         set { _dFontSize = value; }
      }

		/// <summary>
		/// <!-- IAdditionalFontStyle.TextDecoration -->
		/// </summary>
		public FontStyleFlags AdditionalFontStyle {
			get {
				return _additionalFontStyle;
			} 
			set {
				_additionalFontStyle = value;
			}
		}

		#endregion

		#region implementation
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("FontName")]
		[StorageVersion("3.4.4.0")]
		protected string _stFontName;

		protected System.Drawing.FontStyle _fontStyle;

		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("FontSize")]
		[StorageVersion("3.4.4.0")]
		protected int _iFontSize;

		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("FontStyle")]
		[StorageVersion("3.4.4.0")]
		protected int SerializeFontStyle { 
			// The style is stored as its integer value.
			get { return (int) _fontStyle; }
			set { _fontStyle = (System.Drawing.FontStyle) value;}
		}

		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("AdditionalFontStyle")]
		[StorageVersion("3.5.11.0")]
		[StorageDefaultValue((ushort) 0)]
		protected ushort SerializeAdditionalFontStyle { 
			get { return (ushort) _additionalFontStyle; }
			set { _additionalFontStyle = (FontStyleFlags) value;}
		}

		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("ExplicitColor")]
		[StorageVersion("3.4.4.0")]
		protected int SerializeColor {
			// The explicit color is stored even while a named color is set, so both survive a
			// round trip.
			get { return _Color.ToArgb(); }
			set { _Color = System.Drawing.Color.FromArgb(value); }
		}
      [DefaultDuplication(DuplicationMethod.Deep)]
      [DefaultSerialization("DoubleFontSize")]
      [StorageVersion("3.5.11.10")]
      [StorageDefaultValue(0.0)]
      protected double _dFontSize = 0.0;
		protected FontStyleFlags _additionalFontStyle = FontStyleFlags.None;

		private System.Drawing.Color _Color = DEFAULT_EXPLICITCOLOR;

		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("NamedColor")]
		[StorageVersion("3.4.4.0")]
		protected NamedStyleColor _NamedColor = null;

		private static readonly System.Drawing.Color DEFAULT_EXPLICITCOLOR = System.Drawing.Color.Black;

		#endregion

		#region Constructors
		public FontDescription() {
		}

		public FontDescription(string stFontName, int iSize, System.Drawing.FontStyle style, System.Drawing.Color color, FontStyleFlags additionalFontStyle) {
			Initialize(stFontName, iSize, style, color, additionalFontStyle);
		}

		/// <summary>
		/// The color is taken as returned by the template's Color, so a named color stays shared by
		/// reference, not copied.
		/// </summary>
		public FontDescription(IFontDescription fontDesc) {
			FontStyleFlags additionalFontStyle = FontStyleFlags.None;
			if (fontDesc is IAdditionalFontStyle)
				additionalFontStyle = ((IAdditionalFontStyle) fontDesc).AdditionalFontStyle;
			Initialize(fontDesc.Name, fontDesc.Size, fontDesc.Style, fontDesc.Color, additionalFontStyle);
		}

		public FontDescription(IFontDescription template, object newColor) {
			FontStyleFlags additionalFontStyle = FontStyleFlags.None;
			if (template is IAdditionalFontStyle)
				additionalFontStyle = ((IAdditionalFontStyle) template).AdditionalFontStyle;
			Initialize(template.Name, template.Size, template.Style, newColor, additionalFontStyle);
		}

		/// <summary>
		/// Each access returns a new instance, so callers can change it without affecting other
		/// users.
		/// </summary>
		public static FontDescription DefaultFont{
			get{
				return new FontDescription("Arial", 12, System.Drawing.FontStyle.Regular, System.Drawing.Color.Black, FontStyleFlags.None);
			}
		}

		#endregion

		protected void Initialize(string stFontName, int iSize, System.Drawing.FontStyle style, object color, FontStyleFlags additionalFontStyle) {
			if (stFontName == null) {
				throw new ArgumentNullException("stFontName");
			}
			_stFontName = stFontName;
			_iFontSize = iSize;
			_fontStyle = style;
			// Set through the property, so a color that is neither a Color nor a NamedStyleColor
			// becomes black.
			Color = color;
			_additionalFontStyle = additionalFontStyle;
			// The Italic flag in the additional style is also applied to the GDI+ style; removing
			// it later does not clear GDI+ Italic.
			if ((additionalFontStyle & FontStyleFlags.Italic) == FontStyleFlags.Italic)
				_fontStyle |= System.Drawing.FontStyle.Italic;
		}

		/// <summary>
		/// <!-- IFontDescription2.ToString -->
		/// </summary>
		public override string ToString() {
			return string.Format("{0}, {1}, {2}, {3}", this.Name, this.Style, this.Size, this.Color);
		}
	}

	[TypeGuid("{9E842EB2-1463-4af2-B605-4FBB17044F94}")]//Canonical{9E842EB2-1463-4af2-B605-4FBB17044F94}
	[StorageVersion("3.4.4.0")]
	[DebuggerDisplay("NamedStyleFontBase {_stCanonicalName}, {_stFontName}, {_iFontSize}")]
	public class NamedStyleFont : FontDescription, INamedStyleFont2, INamedFontDescription {
		#region devinferface
                     
		/// <summary>
		/// <!-- INamedFrontStyleObject2.CanonicalName -->
		/// The programmatical name of the stylesheet object.
		/// This name is used to identfy this entry within the stylesheet collection.
		/// </summary>
		public string CanonicalName { get { return _stCanonicalName; } }

		/// <summary>
		/// <!-- INamedStyleFont2.FallbackValue -->
		/// The fallback value of the named style font. When the object is reused, in the deserialization the like to
		/// the visualization style manager has to be established. Since the setter site is known at deserialization time
		/// the object is returned. The setter is called before the deserialization is finished. 
		/// <note type="IMPLEMENTOR">
		/// If a target
		/// manager (<see cref="IVisualizationStyleManager">IVisualizationStyleManager</see>) is required in the <see cref="INamedStyleFont"/> this
		/// handling needs to be transferred to the <see cref="INamedStyleFont"/> interface.
		/// </note>
		/// </summary>
		public object FallbackValue { get { return this; } }

		/// <summary>
		/// <!-- INamedStyleFont2.FontColor -->
		/// The font color represented as an <c>ObjectIDInt</c> or as a 
		/// <see cref="INamedStyleColor2"/> a.k.a <see cref="NamedStyleColor"/>.
		/// </summary>
		public object FontColor { get { return Color; } }

		/// <summary>
		/// <!-- INamedStyleFont2.SetFontColor -->
		/// This procedure overwrites the color information of the named font style. The parameter objColor can either be an 
		/// <c>ObjectIDInt</c> representing an uint color in the layout ARGB or an item of type
		/// INamedStyleColor2. For more information see <see cref="FontDescription">FontDescription members</see> .
		/// </summary>
		/// <param name="objColor">
		/// <!-- .SetFontColor().objColor -->
		/// The new color of the named font style, see also <see cref="INamedStyleFont2.FontColor"/>.
		/// </param>
		public void SetFontColor(object objColor) {
			Color = objColor;
		}
		#endregion
		#region implementation

		/// <summary>
		/// The canonical name of the font style object.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("CanonicalName")]
		[StorageVersion("3.4.4.0")]
		protected string _stCanonicalName;

		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of <c><see cref="NamedStyleFont">NamedStyleFont</see></c>
		/// </summary>
		public NamedStyleFont() {
		}

		/// <summary>
		/// Without an explicit color the font is black.
		/// </summary>
		public NamedStyleFont(VisualStyles.IVisualizationStyleEntry fontEntry) : this(fontEntry, System.Drawing.Color.Black) { }

		public NamedStyleFont(VisualStyles.IVisualizationStyleEntry fontEntry, object color) {
			if (fontEntry == null)
				throw new ArgumentNullException("fontEntry");
			// Only font entries are accepted, so the cast of Value below relies on this check.
			if (fontEntry.Type != PELTELOR.ElreVia.VisualStyles.VisualizationStyleEntryType.Font)
				throw new ArgumentException("Unexpected type of style entry", "fontEntry");
			VisualStyles.IVisualizationStyleFont fontVal = (VisualStyles.IVisualizationStyleFont)fontEntry.Value;
			// Additional font styles are not taken from the style entry.
			Initialize(fontVal.Name, fontVal.Size, fontVal.Style, color, FontStyleFlags.None);
			this._stCanonicalName = fontEntry.Key;
			_stLocalizedName = fontEntry.LocalizedKey;
		}


		public NamedStyleFont(INamedFontDescription template, object color) {
			if (template == null)
				throw new ArgumentNullException("template");
			// Additional font style is not copied from the template.
			Initialize(template.Name, template.Size, template.Style, color, FontStyleFlags.None);
			this._stCanonicalName = template.Identifier;
			this._stLocalizedName = template.LocalizedName;
		}


		public NamedStyleFont(string stStyleEntryName, string stFontName, int iFontSize, System.Drawing.FontStyle fontStyle, object color) {
			if (stStyleEntryName == null)
				throw new ArgumentNullException("stStyleEntryName");
			Initialize(stFontName, iFontSize, fontStyle, color, FontStyleFlags.None);
			this._stCanonicalName = stStyleEntryName;
			// The entry name also serves as the localized name.
			this._stLocalizedName = stStyleEntryName;
		}
		#endregion

		#region INamedFontDescription Member

		public string Identifier {
			get {
				return this.CanonicalName;
			}
		}

		string _stLocalizedName;
		public string LocalizedName {
			get {
				// Falls back to the canonical name when no localized name was set, such as after
				// the parameterless constructor.
				if (this._stLocalizedName == null) {
					return this._stCanonicalName;
				}
				return this._stLocalizedName;
			}
		}

		#endregion
	}
}
