/*
 * Attaches a new VisualizationStyleItem to a parent Component and returns it. Its icon is the
 * VisualizationStyles resource, and it is always enabled.
 */
using System.ComponentModel;
using PELTELOR.ElreVia.PackageManagement.Properties;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class VisualizationStyleItemFactory : IElementFactory2
	{
		#region IElementFactory2 Members

		/// <summary>
		/// Rejects null and every non-Component parent, guarding the cast that Create performs
		/// without a check of its own.
		/// </summary>
		public bool AcceptsParent(object parent)
		{
			if (parent is Component)
				return true;
			return false;
		}

		public object Create(object parent)
		{
			VisualizationStyleItem item = new VisualizationStyleItem();
			((Component)parent).AddObject(item);
			return item;
		}

		public string Name
		{
			get { return FactoryStrings.VisualizationStyleItemFactoryName; }
		}

		public string Description
		{
			get { return FactoryStrings.VisualizationStyleItemFactoryDescription; }
		}

		public System.Drawing.Icon Icon
		{
			get { return Resources.VisualizationStyles; }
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
