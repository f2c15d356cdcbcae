/*
 * Gives an ExternalCallItem its Installation process description by creating a new ProcessInfo and
 * storing it on that item.
 */
using System.ComponentModel;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class InstallationFactory : IElementFactory2
	{
		/// <summary>
		/// Accepted only while Installation is still null, so a second one is not offered, yet
		/// Create itself overwrites the value without checking.
		/// </summary>
		public bool AcceptsParent(object parent)
		{
			if ((parent is ExternalCallItem) && ((ExternalCallItem)parent).Installation == null)
				return true;
			return false;
		}

		public object Create(object parent)
		{
			ProcessInfo processInfo = new ProcessInfo();
			((ExternalCallItem)parent).Installation = processInfo;
			return processInfo;
		}

		public string Name
		{
			get { return FactoryStrings.InstallationFactoryName; }
		}

		public string Description
		{
			get { return FactoryStrings.InstallationFactoryDescription; }
		}

		public System.Drawing.Icon Icon
		{
			get { return null; }
		}

		public FactoryCategory Category
		{
			get { return FactoryCategory.Advanced; }
		}

		public bool Enabled
		{
			get { return true; }
		}
	}
}
