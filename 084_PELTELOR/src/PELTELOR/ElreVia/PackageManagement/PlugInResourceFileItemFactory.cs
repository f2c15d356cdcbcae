/*
 * Creates a PlugInResourceFileItem under a Component parent and returns it after AddObject. It
 * reports a null icon and is always enabled.
 */
using System.ComponentModel;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class PlugInResourceFileItemFactory : IElementFactory2
	{
		#region IElementFactory2 Members

		/// <summary>
		/// Any non-null Component is accepted, and nothing here limits how many items one parent
		/// receives.
		/// </summary>
		public bool AcceptsParent(object parent)
		{
			if (parent is Component)
				return true;
			return false;
		}

		public object Create(object parent)
		{
			PlugInResourceFileItem item = new PlugInResourceFileItem();
			((Component)parent).AddObject(item);
			return item;
		}

		public string Name
		{
			get { return FactoryStrings.PlugInResourceFileItemFactoryName; }
		}

		public string Description
		{
			get { return FactoryStrings.PlugInResourceFileItemFactoryDescription; }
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
