using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Kleine Hilfsklasse für Namen, Kategorie und Beschreibung eines InputEvents
	/// </summary>
	internal class InputEventInfo
	{
		private string _name;
		private string _categories;
		private string _desc;

		/// <summary>
		/// Stores the arguments as given, with no null or empty checks, so each property returns
		/// exactly what the caller passed.
		/// </summary>
		internal InputEventInfo(string name, string categories, string desc)
		{
			_name = name;
			_categories = categories;
			_desc = desc;
		}

		/// <summary>
		/// Read-only after construction; there are no setters.
		/// </summary>
		internal string Name { get { return _name; } }
		internal string Categories { get { return _categories; } }
		internal string Description { get { return _desc; } }
	}
}
