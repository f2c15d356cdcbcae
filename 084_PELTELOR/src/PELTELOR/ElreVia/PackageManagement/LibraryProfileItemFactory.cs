/*
 * Attaches a new LibraryProfileItem to a parent Component and returns it. It is listed in the
 * Metadata category with the LibManEditorSmall resource icon.
 */
using System.ComponentModel;
using PELTELOR.ElreVia.PackageManagement.Properties;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class LibraryProfileItemFactory : IElementFactory2
	{
		#region IElementFactory2 Members

		/// <summary>
		/// Only Component instances qualify, while null and every other type give false, which
		/// keeps the cast in Create from failing.
		/// </summary>
		public bool AcceptsParent(object parent)
		{
			if (parent is Component)
				return true;
			return false;
		}

		public object Create(object parent)
		{
			LibraryProfileItem item = new LibraryProfileItem();
			((Component)parent).AddObject(item);
			return item;
		}

		public string Name
		{
			get { return FactoryStrings.LibraryProfileItemFactoryName; }
		}

		public string Description
		{
			get { return FactoryStrings.LibraryProfileItemFactoryDesciption; }
		}

		public System.Drawing.Icon Icon
		{
			get { return Resources.LibManEditorSmall; }
		}

		public FactoryCategory Category
		{
			get { return FactoryCategory.Metadata; }
		}

		public bool Enabled
		{
			get { return true; }
		}

		#endregion
	}
}
