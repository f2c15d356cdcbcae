using System;
using System.Collections;
using System.Drawing;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Background settings of Visual element
	/// </summary>
	[TypeGuid("{1038F12C-DD4B-4F96-87A3-A350FE8F3552}")]
	[StorageVersion("3.3.0.0")]
	internal class BackgroundSettings:
		GenericObject2,
		IBackgroundSettings2
    {		
		#region Background
		/// <summary>
		/// Returns/sets if background bitmap should be used for painting.
		/// </summary>
		public bool UseBackgroundBitmap
		{
			get
			{
				return _bUseBgBitmap;
			}
			set
			{
				_bUseBgBitmap = value;
			}
		}
		/// <summary>
		/// Returns/sets used bitmap id.
		/// </summary>
		public string BackgroundBitmapId
		{
			get
			{
				return _stBgBitmapId;
			}
			set
			{
				_stBgBitmapId = value;
			}
		}
		/// <summary>
		/// Returns/sets if background color should be used for painting.
		/// </summary>
		public bool UseBackgroundColor
		{
			get
			{
				return _bUseBgColor;
			}
			set
			{
				_bUseBgColor = value;
			}
		}
		
		/// <summary>
		/// Returns/sets background color.
		/// </summary>
		public int BackgroundColor
		{
			get
			{
				return _iBgColor;
			}
			set
			{
				_iBgColor = value;
			}
		}
		
		/// <summary>
		/// Returns/sets named background color if specified for backgroundcolor property, otherwise null
		/// </summary>
		public object NamedBackgroundColor
		{
			get
			{
				return _namedColor;
			}
			set
			{
				_namedColor = value;
			}
		}
		
		/// <summary>
		/// Returns/sets if background gradient should be used for painting.
		/// </summary>
		public bool UseBackgroundGradient
		{
			get
			{
				return _bUseBgGradient;
			}
			set
			{
				_bUseBgGradient = value;
			}
		}
		
		/// <summary>
		/// Serialized form of the gradient: stored as an ArrayList through
		/// GradientColourPropertyWrapper because GradientView itself is not written to the archive.
		/// A null gradient is stored as null, which is also the storage default.
		/// </summary>
		[DefaultSerialization("BgGradient")]
		[StorageVersion("3.5.5.0")]
		[StorageDefaultValue(null)]
		[DefaultDuplication(DuplicationMethod.Clone)]
		public System.Collections.ArrayList BackgroundGradientToSerialize
		{
			get
			{
				if(_BgGradient == null)
					return null;

				// A new wrapper is made on each read, so every serialization produces a fresh
				// array rather than a shared one.
				GradientColourPropertyWrapper gradientWrapper = new GradientColourPropertyWrapper();
				return gradientWrapper.ConvertToArrayObject(_BgGradient);
			}
			set
			{
				// Null clears the gradient without calling the wrapper, so a missing archive entry
				// leaves no gradient.
				if(value == null)
				{
					_BgGradient = null;
					return;
				}

				GradientColourPropertyWrapper gradientWrapper = new GradientColourPropertyWrapper();
				_BgGradient = (GradientView) gradientWrapper.ConvertToStandardObject(value);
			}
		}
		
		/// <summary>
		/// Returns/sets background gradient if specified for backgroundcolor property
		/// </summary>
		public GradientView BackgroundGradient
		{
			get
			{
				return _BgGradient;
			}
			set
			{
				_BgGradient = value;
			}
		}
		
		public override void BeforeSerialize(IArchiveVersionInfo info)
		{
			_dontConvertNamedColor = null != info && info.GetTargetVersion(this) < new Version(3, 5, 7, 0);
		}
		
		[DefaultSerialization("BgNamedColor")]
		[StorageVersion("3.5.5.0")]
		[StorageDefaultValue(null)]
		[DefaultDuplication(DuplicationMethod.Clone)]
		private object BgNamedColorForSerialization
		{
			get
			{
				// With no named colour nothing is written, which matches the null storage default.
				if(_namedColor == null) return null;

				//until V35.7 the named color is serialized unchanged
				if(_dontConvertNamedColor) return _namedColor; 

				object[] colorarray = _namedColor as object[];
				if(colorarray != null && colorarray.Length > 0)
				{
					if(colorarray[0] is Color)
					{
						//Color object and convert color to argb, because Color is not XML serializable (it has no default ctor)
						Color namedcolor = (Color) colorarray[0];
						// The array is cloned so that the live named colour keeps its Color entry.
						// Only the serialized copy gets the ARGB integer.
						object[] colorarrayCopy = (object[])colorarray.Clone();
						colorarrayCopy[0] = namedcolor.ToArgb();
						return colorarrayCopy;
					}
				}
				// Arrays that are empty or whose first entry is not a Color are written unchanged.
				return _namedColor; 
			}
			set
			{
				//Named color is of kind System.Color => colorstructure is used as serialization
				if(value != null)
				{
					object[] colorarray = value as object[];
					if(colorarray != null && colorarray.Length > 0)
					{
						// Only an Int32 in the first slot is turned back into a Color, so archives
						// from before 3.5.7 that already hold a Color load unchanged. The incoming
						// array is changed in place and then kept.
						if(colorarray[0] is Int32)
						{
							Int32 argb = (Int32) colorarray[0];
							colorarray[0] = Color.FromArgb(argb); 
						}
					}
				}
				_namedColor = value;
			}
		}
		
		/// <summary>
		/// Id of background bitmap.
		/// </summary>
		[DefaultSerialization("BgBmpId")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		string _stBgBitmapId = string.Empty;
	
		/// <summary>
		/// Flag which indicates if background bitmap should be used for Painting.
		/// </summary>
		[DefaultSerialization("BgUseBmp")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		bool _bUseBgBitmap = false;

		/// <summary>
		/// Flag which indicates if background color should be used for Painting.
		/// </summary>
		[DefaultSerialization("BgColor")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		bool _bUseBgColor = false;

		/// <summary>
		/// Background color.
		/// </summary>
		[DefaultSerialization("BgUseColor")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		int _iBgColor = 16777215;

		/// <summary>
		/// Not serialized directly; it is stored through BgNamedColorForSerialization so the Color
		/// can be converted to ARGB.
		/// </summary>
		object _namedColor = null;

		[DefaultSerialization("BgUseGradient")]
		[StorageVersion("3.5.5.0")]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.Clone)]
		bool _bUseBgGradient = false;

		/// <summary>
		/// Stored through BackgroundGradientToSerialize, not directly.
		/// </summary>
		GradientView _BgGradient = null;

		/// <summary>
		/// Set by BeforeSerialize and read only by the named-colour getter, so it reflects the last
		/// archive target version.
		/// </summary>
		bool _dontConvertNamedColor = false;

		#endregion Background
	}
}
