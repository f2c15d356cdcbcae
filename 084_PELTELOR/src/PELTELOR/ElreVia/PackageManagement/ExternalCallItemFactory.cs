/*
 * Accepts any Component parent, and Create builds an ExternalCallItem and adds it to that parent.
 * An ExternalCallItem is itself the parent accepted by the installation and uninstallation
 * factories.
 */
using System.ComponentModel;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class ExternalCallItemFactory : IElementFactory2
	{
		#region IElementFactory2 Members

		public bool AcceptsParent(object parent)
		{
			if (parent is Component)
				return true;
			return false;
		}

		/// <summary>
		/// Expects a Component parent, and the cast is not checked.
		/// </summary>
		public object Create(object parent)
		{
			ExternalCallItem item = new ExternalCallItem();
			((Component)parent).AddObject(item);
			return item;
		}

		public string Name
		{
			get { return FactoryStrings.ExternalCallItemFactoryName; }
		}

		public string Description
		{
			get { return FactoryStrings.ExternalCallItemFactoryDescription; }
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
