/*
 * Builds an InterfaceResourceFileItem, adds it to a Component parent and returns it. Like the
 * other resource file factories here, it has a null icon and the Metadata category.
 */
using System.ComponentModel;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class InterfaceResourceFileItemFactory : IElementFactory2
	{
		#region IElementFactory2 Members

		public bool AcceptsParent(object parent)
		{
			if (parent is Component)
				return true;
			return false;
		}

		/// <summary>
		/// Throws if the parent is not a Component, so AcceptsParent must pass first.
		/// </summary>
		public object Create(object parent)
		{
			InterfaceResourceFileItem item = new InterfaceResourceFileItem();
			((Component)parent).AddObject(item);
			return item;
		}

		public string Name
		{
			get { return FactoryStrings.InterfaceResourceFileItemFactoryName; }
		}

		public string Description
		{
			get { return FactoryStrings.InterfaceResourceFileItemFactoryDescription; }
		}

		public System.Drawing.Icon Icon
		{
			get { return null; }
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
