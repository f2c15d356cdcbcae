/*
 * Creates a GACResourceFileItem and attaches it to the Component given as parent. It reports no
 * icon and sits in the Metadata category.
 */
using System.ComponentModel;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class GACResourceFileItemFactory : IElementFactory2
	{
		#region IElementFactory2 Members

		/// <summary>
		/// Returns false for null as well as for any object that is not a Component.
		/// </summary>
		public bool AcceptsParent(object parent)
		{
			if (parent is Component)
				return true;
			return false;
		}

		public object Create(object parent)
		{
			GACResourceFileItem item = new GACResourceFileItem();
			((Component)parent).AddObject(item);
			return item;
		}

		public string Name
		{
			get { return FactoryStrings.GACResourceFileItemFactoryName; }
		}

		public string Description
		{
			get { return FactoryStrings.GACResourceFileItemFactoryDescription; }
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
