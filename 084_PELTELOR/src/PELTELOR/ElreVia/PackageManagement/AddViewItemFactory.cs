/*
 * Adds a new AddViewItem to a parent Component and returns it. It appears in the Metadata category
 * with the ViewSmall resource icon.
 */
using System.ComponentModel;
using PELTELOR.ElreVia.PackageManagement.Properties;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class AddViewItemFactory : IElementFactory2
	{
		#region IElementFactory2 Members

		/// <summary>
		/// A null parent fails the is-check, so only a non-null Component is accepted, and Create
		/// relies on this check having passed.
		/// </summary>
		public bool AcceptsParent(object parent)
		{
			if (parent is Component)
				return true;
			return false;
		}

		public object Create(object parent)
		{
			AddViewItem item = new AddViewItem();
			((Component)parent).AddObject(item);
			return item;
		}

		public string Name
		{
			get { return FactoryStrings.AddViewItemFactoryName; }
		}

		public string Description
		{
			get { return FactoryStrings.AddViewItemFactoryDescription; }
		}

		public System.Drawing.Icon Icon
		{
			get { return Resources.ViewSmall; }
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
