/*
 * Creates a ToolbarConfigurationItem, adds it to the parent Component and returns the new item. It
 * has no icon and belongs to the Metadata category.
 */
using System.ComponentModel;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class ToolbarConfigurationItemFactory : IElementFactory2
	{
		#region IElementFactory2 Members

		public bool AcceptsParent(object parent)
		{
			if (parent is Component)
				return true;
			return false;
		}

		/// <summary>
		/// A null parent gets past the cast and fails on AddObject, while other types fail on the
		/// cast.
		/// </summary>
		public object Create(object parent)
		{
			ToolbarConfigurationItem item = new ToolbarConfigurationItem();
			((Component)parent).AddObject(item);
			return item;
		}

		public string Name
		{
			get { return FactoryStrings.ToolbarConfigurationItemFactoryName; }
		}

		public string Description
		{
			get { return FactoryStrings.ToolbarConfigurationItemFactoryDescription; }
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
