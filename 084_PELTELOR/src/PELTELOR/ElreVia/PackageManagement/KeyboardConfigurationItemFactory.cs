/*
 * Creates a KeyboardConfigurationItem, attaches it to the parent Component through AddObject and
 * returns it. The KeyboardUsageSmall resource is its icon, and it is always enabled.
 */
using System.ComponentModel;
using PELTELOR.ElreVia.PackageManagement.Properties;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class KeyboardConfigurationItemFactory : IElementFactory2
	{
		#region IElementFactory2 Members

		public bool AcceptsParent(object parent)
		{
			if (parent is Component)
				return true;
			return false;
		}

		/// <summary>
		/// The item is added to the parent before it is returned, and a null parent passes the cast
		/// but fails on AddObject.
		/// </summary>
		public object Create(object parent)
		{
			KeyboardConfigurationItem item = new KeyboardConfigurationItem();
			((Component)parent).AddObject(item);
			return item;
		}

		public string Name
		{
			get { return FactoryStrings.KeyboardConfigurationItemFactoryName; }
		}

		public string Description
		{
			get { return FactoryStrings.KeyboardConfigurationItemFactoryDescription; }
		}

		public System.Drawing.Icon Icon
		{
			get { return Resources.KeyboardUsageSmall; }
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
