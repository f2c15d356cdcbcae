/*
 * Creates a MenuConfigurationItem and adds it to the Component passed as parent. It offers no icon
 * and is always enabled in the Metadata category.
 */
using System.ComponentModel;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class MenuConfigurationItemFactory : IElementFactory2
	{
		#region IElementFactory2 Members

		public bool AcceptsParent(object parent)
		{
			if (parent is Component)
				return true;
			return false;
		}

		/// <summary>
		/// Because the cast is unchecked, Create must only follow a true result from AcceptsParent.
		/// </summary>
		public object Create(object parent)
		{
			MenuConfigurationItem item = new MenuConfigurationItem();
			((Component)parent).AddObject(item);
			return item;
		}

		public string Name
		{
			get { return FactoryStrings.MenuConfigurationItemFactoryName; }
		}

		public string Description
		{
			get { return FactoryStrings.MenuConfigurationItemFactoryDescription; }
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
