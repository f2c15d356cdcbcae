/*
 * Converts a single color property between a one-element ArrayList and a System.Drawing.Color. The
 * constructor and the ArrayListObject setter decode into _color, the StandardObject setter encodes
 * it back, and GetTree wraps the color in an editable diff node with undefined configuration
 * entries.
 */
using System.Collections;
using System.Drawing;

using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.ProjectCompare;

using PELTELOR.ElreVia.VisualElem.Trace.Compare;
using PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Summary description for ColorPropertyWrapper.
	/// </summary>
	public class ColorPropertyWrapper : IPropertyViewObjectWrapper,
		IPropertyViewObjectWrapperGenericDiffTree
	{
		#region Fields
		ArrayList _objectList;
		Color _color;
		#endregion Fields


		public ColorPropertyWrapper(ArrayList objectList)
		{
			_objectList = objectList;
			_color = (Color)ConvertToStandardObject(_objectList);
		}
		public object ConvertToStandardObject(ArrayList arrayObject)
		{
			object colObject = arrayObject[0];
			uint uColor = 0;	// Black
			if (colObject != null)
			{
				// Null gives ARGB 0 (black with zero alpha), an empty string gives 0xFFFFFFFF
				// (opaque white), a named style color gives its FallbackValue, and anything else
				// must unbox as uint.
				if (colObject is string && string.IsNullOrEmpty((string)colObject))
					uColor = 0xffffffff;	// White
				else if (colObject is INamedStyleColor)
				{
					uColor = (uint)((INamedStyleColor)colObject).FallbackValue;
				}
				else
					uColor = (uint)colObject;
			}
			// The uint is reinterpreted as an int, so 0xFFFFFFFF becomes -1, which FromArgb reads
			// as opaque white.
			return Color.FromArgb((int)uColor);
		}
		public ArrayList ConvertToArrayObject(object standardObject)
		{
			ArrayList alValue = new ArrayList();
			int rgbValue = _color.ToArgb();
			alValue.Add((uint)rgbValue);
			return alValue;
		}
		
		#region Properties
		public ArrayList ArrayListObject
		{
			get { return _objectList; }
			set { _objectList = value; _color = (Color)ConvertToStandardObject(_objectList); }
		}
		public object StandardObject
		{
			get { return _color; }
			set { _color = (Color)value; _objectList = ConvertToArrayObject(_color); }
		}
		#endregion Properties
		public IDiffGenericNode GetTree(IDiffGenericContentProviderBase provider, IDiffGenericNode parent) {
			ConfigurationEntry undefConfigEntry = ConfigurationEntry.Undefined;
			return new ColorEditableDiffNode(provider, _color, undefConfigEntry, null, undefConfigEntry, null);
		}
	}
}
