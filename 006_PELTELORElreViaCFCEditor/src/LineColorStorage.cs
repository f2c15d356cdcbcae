/*
 * Serializable record that pairs a TypeClass with a line color. The color is kept as an invariant
 * string made by the Color type converter, and the Color property converts it back on every read.
 * The attributes give the stored field names, and a duplicate copies both fields.
 */
using System.Drawing;
using System.ComponentModel;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CFCEditor
{
	[TypeGuid("{07960969-99B7-4A18-9181-447147E32363}"), StorageVersion("3.5.3.40")]
	internal class LineColorStorage : GenericObject2
	{
		[DefaultSerialization("Type"), StorageVersion("3.5.3.40"), DefaultDuplication(DuplicationMethod.Copy)]
		private TypeClass _type;

		[DefaultSerialization("Color"), StorageVersion("3.5.3.40"), DefaultDuplication(DuplicationMethod.Copy)]
		private string _color;

		public LineColorStorage()
		{
		}

		public LineColorStorage(TypeClass type, Color color)
		{
			_type = type;
			// Same conversion as the Color setter, so both constructors and the property store the
			// same text form; for example, Color.Red becomes "Red".
			_color = TypeDescriptor.GetConverter(typeof(Color)).ConvertToInvariantString(color);
		}

		public TypeClass Type
		{
			get { return _type; }
			set { _type = value; }
		}

		public Color Color
		{
			get { return (Color)TypeDescriptor.GetConverter(typeof (Color)).ConvertFromInvariantString(_color); }
			set { _color = TypeDescriptor.GetConverter(typeof(Color)).ConvertToInvariantString(value); }
		}
	}
}
