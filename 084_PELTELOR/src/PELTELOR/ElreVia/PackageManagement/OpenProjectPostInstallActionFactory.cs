/*
 * Creates an OpenProjectPostInstallAction for a parent Component. It is listed under the
 * PackageManager category rather than Metadata.
 */
using System.ComponentModel;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class OpenProjectPostInstallActionFactory : IElementFactory2
	{
		#region IElementFactory Members

		public bool AcceptsParent(object parent)
		{
			if (parent is Component)
				return true;
			return false;
		}

		public object Create(object parent)
		{
			OpenProjectPostInstallAction item = new OpenProjectPostInstallAction();
			// Unlike the item factories, this action also keeps a reference to its owning
			// Component, set before AddObject so it is already in place when the action is added.
			item.Component = (Component)parent;
			((Component)parent).AddObject(item);
			return item;
		}

		public string Name
		{
			get { return FactoryStrings.OpenProjectPostInstallActionFactoryName; }
		}

		public string Description
		{
			get { return FactoryStrings.OpenProjectPostInstallActionFactoryDescription; }
		}

		public System.Drawing.Icon Icon
		{
			get { return null; }
		}

		public FactoryCategory Category
		{
			get { return FactoryCategory.PackageManager; }
		}

		public bool Enabled
		{
			get { return true; }
		}

		#endregion
	}
}
