/*
 * Creates an OnlineHelpFileItem under a parent Component and returns it once AddObject has
 * attached it.
 */
using System.ComponentModel;
using PELTELOR.ElreVia.PackageManagement.Properties;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class OnlineHelpFileItemFactory : IElementFactory2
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
			OnlineHelpFileItem item = new OnlineHelpFileItem();
			((Component)parent).AddObject(item);
			return item;
		}

		public string Name
		{
			get { return FactoryStrings.OnlineHelpFileItemFactoryName; }
		}

		public string Description
		{
			get { return FactoryStrings.OnlineHelpFileItemFactoryDescription; }
		}

		/// <summary>
		/// The online help merge and structure factories return the same Help resource icon, so
		/// these three share one icon.
		/// </summary>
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
