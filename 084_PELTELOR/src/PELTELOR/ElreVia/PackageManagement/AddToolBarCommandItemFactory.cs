/*
 * Creates an AddToolbarCommandItem and attaches it to a parent Component. Callers are expected to
 * check AcceptsParent before Create, because Create casts the parent without checking it.
 */
using System.ComponentModel;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class AddToolBarCommandItemFactory : IElementFactory2
	{
		#region IElementFactory2 Members

		public bool AcceptsParent(object parent)
		{
			if (parent is Component)
				return true;
			return false;
		}

		public object Create(object parent)
		{
			// A null parent gets past the cast but fails at AddObject, and any other non-Component
			// parent throws on the cast.
			AddToolbarCommandItem item = new AddToolbarCommandItem();
			((Component)parent).AddObject(item);
			return item;
		}

		public string Name
		{
			get { return FactoryStrings.AddToolBarCommandItemFactoryName; }
		}

		public string Description
		{
			get { return FactoryStrings.AddToolBarCommandItemFactoryDescription; }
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
