/*
 * Bundles a library id with text ids for a display text and a description, either read from a
 * variable's attributes or passed in directly. Instances cannot be changed after construction.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem
{
	public class LocalizationInfo
	{
		string _libId;
		string _textId;
		string _descId;
		bool _useParentDesc;

		public static LocalizationInfo CreateFromVariable(string libId, IVariable var)
		{
			string ti = null, di = null;
			bool up = false;
			if (var != null)
			{
				if (var.HasAttribute("DisplayTextId"))
					ti = var.GetAttributeValue("DisplayTextId");
				if (var.HasAttribute("DescriptionTextId"))
					di = var.GetAttributeValue("DescriptionTextId");
				// Only the presence of DescriptionUseFromParent counts, so any value, even an
				// empty one, sets the flag. A null variable yields null ids and false.
				if (var.HasAttribute("DescriptionUseFromParent"))
					up = true;
			}
			LocalizationInfo li = new LocalizationInfo(libId, ti, di, up);
			return li;
		}

		public LocalizationInfo(string libId, string textId, string descId, bool useParentDesc)
		{
			_libId = libId;
			_textId = textId;
			_descId = descId;
			_useParentDesc = useParentDesc;
		}

		/// <summary>
		/// Leaves both text ids null and the parent-description flag false.
		/// </summary>
		public LocalizationInfo(string libId)
		{
			_libId = libId;
		}

		public string LibraryId
		{
			get { return _libId; }
		}

		public string DisplayTextId
		{
			get { return _textId; }
		}

		public string DescriptionTextId
		{
			get { return _descId; }
		}

		public bool UseParentDescription
		{
			get { return _useParentDesc; }
		}
	}

}
