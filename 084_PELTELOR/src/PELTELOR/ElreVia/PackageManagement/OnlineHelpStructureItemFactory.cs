/*
 * Accepts any Component parent, creates an OnlineHelpStructureItem, registers it there with
 * AddObject and returns it. It shows the shared Help resource icon.
 */
using System.ComponentModel;
using PELTELOR.ElreVia.PackageManagement.Properties;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class OnlineHelpStructureItemFactory : IElementFactory2
	{
		#region IElementFactory2 Members

		/// <summary>
		/// Null and non-Component parents are rejected, which is what lets Create cast without
		/// checking.
		/// </summary>
		public bool AcceptsParent(object parent)
		{
			if (parent is Component)
				return true;
			return false;
		}

		public object Create(object parent)
		{
			OnlineHelpStructureItem item = new OnlineHelpStructureItem();
			((Component)parent).AddObject(item);
			return item;
		}

		public string Name
		{
			get { return FactoryStrings.OnlineHelpStructureItemFactoryName; }
		}

		public string Description
		{
			get { return FactoryStrings.OnlineHelpStructureItemFactoryDescription; }
		}

		public System.Drawing.Icon Icon
		{
			get { return Resources.Help; }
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
