/*
 * Adds a new OnlineHelpMergeItem to the parent Component and returns it. It uses the same Help
 * icon and Metadata category as the other online help factories.
 */
using System.ComponentModel;
using PELTELOR.ElreVia.PackageManagement.Properties;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class OnlineHelpMergeItemFactory : IElementFactory2
	{
		#region IElementFactory2 Members

		public bool AcceptsParent(object parent)
		{
			if (parent is Component)
				return true;
			return false;
		}

		/// <summary>
		/// Assumes a Component parent: anything else throws on the cast, and null throws on
		/// AddObject.
		/// </summary>
		public object Create(object parent)
		{
			OnlineHelpMergeItem item = new OnlineHelpMergeItem();
			((Component)parent).AddObject(item);
			return item;
		}

		public string Name
		{
			get { return FactoryStrings.OnlineHelpMergeItemFactoryName; }
		}

		public string Description
		{
			get { return FactoryStrings.OnlineHelpMergeItemFactoryDescription; }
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
