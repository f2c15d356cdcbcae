/*
 * Converts a gradient fill property between a nine-element ArrayList and a GradientView. The
 * constructor and the ArrayListObject setter decode the list through ConvertToStandardObject,
 * which reads each color through ColorToStandardObject and forces type and color-mode codes into
 * allowed values. The StandardObject setter encodes back through the static ConvertToArrayObjectS,
 * so _objectList and _gradient stay paired. _style and _namedColors decide whether colors may be
 * named style colors and must be set before any decoding. GetTree renders the current gradient as
 * a titled diff tree with editable color nodes.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualElem.Trace.Compare;
using PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Summary description for GradientColourPropertyWrapper.
	/// </summary>
	public class GradientColourPropertyWrapper : IPropertyViewObjectWrapper,
		IPropertyViewObjectWrapperGenericDiffTree
	{
		#region Fields
        ArrayList       _objectList;
        GradientView    _gradient;
		/// <summary>
		/// Leaves every field unset; _gradient stays null until StandardObject or ArrayListObject
		/// is assigned.
		/// </summary>
		internal GradientColourPropertyWrapper() {}
		private IVisualizationStyle	        _style;
		/// <summary>
		/// Passed into every GradientView built here; when both this and _style are null, colors
		/// are read only as plain uint values.
		/// </summary>
		private object[][] _namedColors = null;

        #endregion Fields


		/// <summary>
		/// Construktor
		/// </summary>
		/// <param name="objectList">the list with the values</param>
		/// <param name="namedColors">list of named colors</param>
		/// <param name="style">the style interface for style related named colors</param>
        public GradientColourPropertyWrapper(ArrayList objectList, object[][] namedColors, IVisualizationStyle style)
        {
            try 
            {
                Debug.Assert(objectList.Count == 9);
                _objectList = objectList;
				// Named colors and style are stored before conversion because
				// ColorToStandardObject picks its mode from them.
				_namedColors = namedColors;
                _style = style;
                _gradient = (GradientView) ConvertToStandardObject(_objectList);
            }
            catch (Exception exc) 
            {
                // Exceptions are only reported through the debug assertion, so a failed conversion
                // leaves _gradient null.
                Debug.Assert(false,exc.Message);
            }
        }
        
		#region PropertyViewObjectWrapper Members
		
		/// <summary>
		/// Convert the given object to the right ColorStandardObject
		/// </summary>
		/// <param name="colObject">the object to convert</param>
		/// <param name="DefColor">the default color (if colObject is null)</param>
		/// <returns>the ColorStandardObject</returns>
		private ColorOrNamedColor ColorToStandardObject(object colObject, ColorOrNamedColor DefColor)
		{
			// Starts from the caller's default, so a null or zero value returns that default
			// unchanged.
			ColorOrNamedColor cNColor = DefColor;
            // In this mode any type other than uint is ignored and also keeps the default.
            if (_style == null && _namedColors == null)
            {
                //Workspace version 20 - no named colors / styles available
                uint rgbColor = 0;
                if (colObject != null)
                {
                    if (colObject is uint)
                        rgbColor = (uint)colObject;
                }
                // A value of 0 counts as unset, so 0u keeps the default (black for color 1, white
                // for color 2) instead of becoming ARGB 0.
                if (rgbColor != 0)
                    cNColor.Color = Color.FromArgb((int)rgbColor);
            }
            else
            {
                if (colObject != null)
                {
                    uint rgbColor = 0;
                    if (colObject is uint)
                    {
                        rgbColor = (uint)colObject;
                        if (rgbColor != 0)
                            cNColor.Color = Color.FromArgb((int)rgbColor);
                    }
                    else
                    {
                        // In this mode any non-uint value must be an INamedStyleColor, or the cast
                        // throws; it is resolved against _style by
                        // NamedColorPropertyWrapper.GetNamedColor.
                        cNColor.NamedColor = PELTELOR.ElreVia.VisualElem.NamedColorPropertyWrapper.GetNamedColor((INamedStyleColor)colObject, _style);
                    }      
                }
            }
			return cNColor;
		}

		/// <summary>
		///  
		/// </summary>
		/// <param name="arrayObject">
		/// 0) NamedStyleColor Alternative: int uint32 color1
		/// 1) NamedStyleColor Alternative: int uint32 color2
		/// 2) short int angle
		/// 3) short int cntX
		/// 4) short int cntY
		/// 5) short int gradienttype
		/// 6) short int useColors
		/// 7) short int brightness
		/// 8) NamedStyleColor Alternative: int uint32 brightnessColor
		/// </param>
		/// <returns></returns>
		public object ConvertToStandardObject(ArrayList arrayObject)
        {
			object col1    = null;
			object col2    = null;
			object angle   = null;
			object cntX    = null;
			object cntY    = null;
			object lookT   = null;
            object useCol  = null;
            object bright  = null;
			object brightCol = null;

			// A list of any other length leaves all nine slots null, so the result runs from black
			// to white with angle 0, center (0,0), type 0, color mode 0, brightness 0 and a black
			// brightness color.
			if (arrayObject.Count == 9)
            {
				col1    = arrayObject[0];
				col2    = arrayObject[1];
				angle   = arrayObject[2];
                cntX    = arrayObject[3]; 
                cntY    = arrayObject[4]; 
                lookT   = arrayObject[5];
                useCol  = arrayObject[6];
                bright  = arrayObject[7];
				brightCol = arrayObject[8];
            }

			#region standard object color
			// (Color/NamedColor)
			ColorOrNamedColor _col1 = new ColorOrNamedColor(Color.Black);
			_col1 = ColorToStandardObject(col1, _col1);

			ColorOrNamedColor _col2 = new ColorOrNamedColor(Color.White);
			_col2 = ColorToStandardObject(col2, _col2);
			#endregion standard object color
			
			#region angle
            int _angle = 0; //=N
            if (angle != null)
            {
                // Numbers may arrive boxed as short or int; any other type leaves the default 0.
                if (angle is short)
                    _angle = (int)(short)angle;
                if (angle is int)
                    _angle = (int)angle;
            }
			#endregion angle

			#region coordinates of the gradient
            Point _center= new Point();
            if (cntX != null)
            {
                if (cntX is short)
                    _center.X = (int)(short) cntX; 
                if (cntX is int)
                    _center.X = (int)cntX; 
                // Y is only read when cntX is non-null; with cntX null the center stays (0,0).
                if (cntY != null)
                    if (cntY is short)
                        _center.Y = (int)(short) cntY; 
                    if (cntY is int)
                        _center.Y = (int)cntY; 
            }
			#endregion coordinates of the gradient

			#region gradient type
            int _lookType = 0;
            if (lookT != null)
            {
                if (lookT is short)
                    _lookType = (int)(short)lookT;
                if (lookT is int)
                    _lookType = (int)lookT;

                // Any code other than Linear, SymmetricLinear or Radial becomes Linear; only a
                // null entry skips this check and keeps 0.
                if (_lookType != (int)GradientLookType.Linear && 
                    _lookType != (int)GradientLookType.SymmetricLinear && 
                    _lookType != (int)GradientLookType.Radial)
                    _lookType = (int)GradientLookType.Linear;
            }
			#endregion gradient type

			#region using two colors
            int _useColors = 0; //=N
            if (useCol != null)
            {
                if (useCol is short)
                    _useColors = (int)(short)useCol;
                if (useCol is int)
                    _useColors = (int)useCol;
                // Only None and Brightness are kept; any other mode becomes 0.
                if (_useColors != (int)(UseColorsEnum.None) && 
				    _useColors != (int)(UseColorsEnum.Brightness))
                    _useColors = 0;
            }
			#endregion using two colors
			
			#region brightness
			int _brightness = 0; 
            if (bright != null)
            {
                if (bright is short)
                    _brightness = (int)(short)bright;
                if (bright is int)
                    _brightness = (int)bright;
            }
			#endregion brightness

			#region brighnessColor
			ColorOrNamedColor _brightnessColor = new ColorOrNamedColor(Color.Black);
			_brightnessColor = ColorToStandardObject(brightCol, _brightnessColor);
			#endregion brighnessColor

			// The named color table is passed on to the view together with the decoded values.
			GradientView gradient = new GradientView(_col1,_col2,_angle,_center,(GradientLookType)_lookType,_useColors,_brightness, _brightnessColor, _namedColors);
            return gradient;
        }
        public ArrayList ConvertToArrayObject(object standardObject)
        {
			return ConvertToArrayObjectS(standardObject);
        }

		/// <summary>
		/// Static function for converting a standard object into a array object
		/// </summary>
		/// <param name="standardObject">the standard object</param>
		/// <returns>the ArrayObject</returns>
        public static ArrayList ConvertToArrayObjectS(object standardObject)
        {
            // Throws on null, and the cast throws for any object that is not a GradientView.
            if (standardObject == null)
                throw new ArgumentNullException("standardObject");

            GradientView gradientView = (GradientView) standardObject;

            ArrayList alValue = new ArrayList();
			
			#region first color
			// NamedStyleColor or Color
			if (gradientView.Color_1.Color != null && gradientView.Color_1.NamedColor == null)
			{
				// A plain color is written as its ARGB bits cast to uint, the type
				// ColorToStandardObject accepts; when a NamedColor is present the condition above
				// skips this branch and the named color is written instead.
				int uColor = Utilities.GetColorOrNamedColor(gradientView.Color_1).ToArgb();			
				alValue.Add((uint)uColor);
			}
			else if (gradientView.Color_1.NamedColor != null)
			{
				Debug.Assert(NamedColorHelper.IsNamedColor(gradientView.Color_1.NamedColor),
					"NamedColorHelper.IsNamedColor(standardObject)");
				object[] namedColor = gradientView.Color_1.NamedColor;
				object objColor= new object();			// NamedStyleColor
				// Named colors are stored as a new NamedStyleColor built from the entry's color
				// and canonical name rather than as the raw array.
				objColor= new NamedStyleColor(NamedColorHelper.GetColor(namedColor), NamedColorHelper.GetCanonicalName(namedColor));
				alValue.Add(objColor);	
			}
			#endregion first color

			#region second color
			if (gradientView.Color_2.Color != null && gradientView.Color_2.NamedColor == null)
			{
				int uColor = Utilities.GetColorOrNamedColor(gradientView.Color_2).ToArgb();
				alValue.Add((uint)uColor);
			}
			else if (gradientView.Color_2.NamedColor != null)
			{
				Debug.Assert(NamedColorHelper.IsNamedColor(gradientView.Color_2.NamedColor),
					"NamedColorHelper.IsNamedColor(standardObject)");
				object[] namedColor = gradientView.Color_2.NamedColor;// NamedStyleColor instance for second color
				object objColor= new NamedStyleColor(NamedColorHelper.GetColor(namedColor), NamedColorHelper.GetCanonicalName(namedColor));
				alValue.Add(objColor);	
			}
			#endregion second color

			#region angle
			int angle = gradientView.Angle;
			// Angle, center, type, color mode and brightness are written as int, which the reader
			// accepts alongside short.
			alValue.Add(angle);
			#endregion angle

			#region center point
			int cntX = gradientView.Center.X;
			alValue.Add(cntX);
			
			int cntY = gradientView.Center.Y;
			alValue.Add(cntY);
			#endregion center point

			#region gradient type
			int g_type = (int)(gradientView.GradientType);
			alValue.Add(g_type);
			#endregion gradient type

			#region useTwoColors
			int useColors = gradientView.UseTwoColors;
			alValue.Add(useColors);
			#endregion useTwoColors

			#region brightness
			int brightness = gradientView.Brightness;
			alValue.Add(brightness);
			#endregion brightness
			
			#region brightness color
			// NamedStyleColor or Color
			if (gradientView.Color_Brightness.Color != null && gradientView.Color_Brightness.NamedColor == null)
			{
				int uColor = Utilities.GetColorOrNamedColor(gradientView.Color_Brightness).ToArgb();			
				alValue.Add((uint)uColor);
			}
			else if (gradientView.Color_Brightness.NamedColor != null)
			{
				object[] namedColor = gradientView.Color_Brightness.NamedColor;
				object objColor= new NamedStyleColor(NamedColorHelper.GetColor(namedColor), NamedColorHelper.GetCanonicalName(namedColor));
				alValue.Add(objColor);
			}
			else
			{
				// With neither a plain nor a named brightness color a null is added so it stays
				// the ninth entry; reading null back gives black.
				alValue.Add(null);
			}
			#endregion brightness color
	 
			return alValue;
        }

       
        //
		// PropertyViewObjectWrapper Properties
		//
		public ArrayList ArrayListObject
		{
			get { return _objectList; }
			set 
			{ 
				_objectList = value; 
				// Reassigning the list decodes it again, so _gradient follows the new list.
				Debug.Assert(_objectList.Count == 9);
				_gradient = (GradientView) ConvertToStandardObject(_objectList); 
			}
		}
		public object StandardObject
		{
			get { return _gradient; }
			set 
			{
				// Values that are not a GradientView, null included, are ignored and leave both
				// fields unchanged.
				if (value is GradientView)
				{
					_gradient = (GradientView) value;
					_objectList = ConvertToArrayObject(_gradient); 
				}
			}
		}

	
		#endregion PropertyViewObjectWrapper Members
	
        public IDiffGenericNode GetTree(IDiffGenericContentProviderBase provider, IDiffGenericNode parent) {
			// Each color's NamedColor array is looked up as a named style color for its diff node.
			INamedStyleColor nsc1 = NamedColorPropertyWrapper.GetNamedStyleColor((object[])_gradient.Color_1.NamedColor);
			INamedStyleColor nsc2 = NamedColorPropertyWrapper.GetNamedStyleColor((object[])_gradient.Color_2.NamedColor);
			INamedStyleColor nscBrightness = NamedColorPropertyWrapper.GetNamedStyleColor((object[])_gradient.Color_Brightness.NamedColor);
			ConfigurationEntry undefConfigEntry = ConfigurationEntry.Undefined;
			// A color without a value is shown as black in the tree.
			Color c1 = _gradient.Color_1.Color.HasValue ? _gradient.Color_1.Color.Value : Color.Black;
			Color c2 = _gradient.Color_2.Color.HasValue ? _gradient.Color_2.Color.Value : Color.Black;
			Color cb = _gradient.Color_Brightness.Color.HasValue ? _gradient.Color_Brightness.Color.Value : Color.Black;

			
			// The root node titled Gradient gets one child per property, and each color is wrapped
			// under its own titled node; configuration entries are left Undefined.
			TitledDiffNode gradient = new TitledDiffNode(provider, "Gradient", null);
			gradient.AddChild(new TitledDiffNode(provider, string.Format("Type: {0}", _gradient.GradientType.ToString()), null));
			TitledDiffNode titledColor1 = new TitledDiffNode(provider, "Color1", null);
			titledColor1.AddChild(new ColorEditableDiffNode(provider, c1, undefConfigEntry, nsc1, undefConfigEntry, null));
			gradient.AddChild(titledColor1);
			TitledDiffNode titledColor2 = new TitledDiffNode(provider, "Color2", null);
			titledColor2.AddChild(new ColorEditableDiffNode(provider, c2, undefConfigEntry, nsc2, undefConfigEntry, null));
			gradient.AddChild(titledColor2);
			gradient.AddChild(new TitledDiffNode(provider, string.Format("Angle: {0}", _gradient.Angle.ToString()), null));
			gradient.AddChild(new TitledDiffNode(provider, string.Format("Center: {0}", _gradient.Center.ToString()), null));
			// Prints True or False depending on whether UseTwoColors is above zero, not the raw
			// number.
			gradient.AddChild(new TitledDiffNode(provider, string.Format("Use two colors: {0}", (_gradient.UseTwoColors > 0) ), null));
			gradient.AddChild(new TitledDiffNode(provider, string.Format("Brightness: {0}", _gradient.Brightness.ToString()), null));
			TitledDiffNode titledColorB = new TitledDiffNode(provider, "Brightnesscolor", null);
			titledColorB.AddChild(new ColorEditableDiffNode(provider, cb, undefConfigEntry, nscBrightness, undefConfigEntry, null));
			gradient.AddChild(titledColorB);

			return gradient;
		}
	}
}
