/*
 * Creates an AssignShortcutItem, registers it on the parent Component through AddObject and
 * returns it. It has no icon and is always enabled.
 */
using System.ComponentModel;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class AssignShortcutItemFactory : IElementFactory2
	{
		#region IElementFactory2 Members

		public bool AcceptsParent(object parent)
		{
			if (parent is Component)
				return true;
			return false;
		}

		/// <summary>
		/// The new item is added to the parent before it is returned, so the caller receives an
		/// object that is already attached.
		/// </summary>
		public object Create(object parent)
		{
			AssignShortcutItem item = new AssignShortcutItem();
			((Component)parent).AddObject(item);
			return item;
		}

		public string Name
		{
			get { return FactoryStrings.AssignShortcutItemFactoryName; }
		}

		public string Description
		{
			get { return FactoryStrings.AssignShortcutItemFactoryDescription; }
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
