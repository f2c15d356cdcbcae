/*
 * Creates a FolderItem under a parent Component and returns it once AddObject has attached it. The
 * FolderSmall resource supplies its icon.
 */
using System.ComponentModel;
using PELTELOR.ElreVia.PackageManagement.Properties;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class FolderItemFactory : IElementFactory2
	{
		#region IElementFactory2 Members

		public bool AcceptsParent(object parent)
		{
			if (parent is Component)
				return true;
			return false;
		}

		/// <summary>
		/// Call only after AcceptsParent returned true, because the unchecked cast throws for any
		/// other parent type.
		/// </summary>
		public object Create(object parent)
		{
			FolderItem item = new FolderItem();
			((Component)parent).AddObject(item);
			return item;
		}

		public string Name
		{
			get { return FactoryStrings.FolderItemFactoryName; }
		}

		public string Description
		{
			get { return FactoryStrings.FolderItemFactoryDescription; }
		}

		public System.Drawing.Icon Icon
		{
			get { return Resources.FolderSmall; }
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
