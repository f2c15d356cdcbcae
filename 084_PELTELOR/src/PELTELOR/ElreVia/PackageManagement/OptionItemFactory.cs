/*
 * Creates an OptionItem, attaches it to a parent Component and returns the attached item. Its icon
 * is the ToolBoxSmall resource.
 */
using System.ComponentModel;
using PELTELOR.ElreVia.PackageManagement.Properties;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class OptionItemFactory : IElementFactory2
	{
		#region IElementFactory2 Members

		public bool AcceptsParent(object parent)
		{
			if (parent is Component)
				return true;
			return false;
		}

		/// <summary>
		/// AcceptsParent must have returned true for this parent, because the cast to Component is
		/// not guarded.
		/// </summary>
		public object Create(object parent)
		{
			OptionItem item = new OptionItem();
			((Component)parent).AddObject(item);
			return item;
		}

		public string Name
		{
			get { return FactoryStrings.OptionItemFactoryName; }
		}

		public string Description
		{
			get { return FactoryStrings.OptionItemFactoryDescription; }
		}

		public System.Drawing.Icon Icon
		{
			get { return Resources.ToolBoxSmall; }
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
