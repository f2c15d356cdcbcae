/*
 * Creates an UnassignShortcutItem and attaches it to the Component passed as parent, with no icon
 * and the Metadata category.
 */
using System.ComponentModel;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class UnassignShortcutItemFactory : IElementFactory2
	{
		#region IElementFactory2 Members

		public bool AcceptsParent(object parent)
		{
			if (parent is Component)
				return true;
			return false;
		}

		/// <summary>
		/// Each call constructs a new item and passes it to AddObject, so repeated calls never
		/// reuse an earlier instance.
		/// </summary>
		public object Create(object parent)
		{
			UnassignShortcutItem item = new UnassignShortcutItem();
			((Component)parent).AddObject(item);
			return item;
		}

		public string Name
		{
			get { return FactoryStrings.UnassignShortcutItemFactoryName; }
		}

		public string Description
		{
			get { return FactoryStrings.UnassignShortcutItemFactoryDescription; }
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
