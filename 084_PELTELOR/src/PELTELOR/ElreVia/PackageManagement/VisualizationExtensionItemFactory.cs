/*
 * Creates a VisualizationExtensionItem, attaches it to a Component parent through AddObject and
 * returns it. It uses the VisualEditorSmall resource as icon and the Metadata category.
 */
using System.ComponentModel;
using PELTELOR.ElreVia.PackageManagement.Properties;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class VisualizationExtensionItemFactory : IElementFactory2
	{
		#region IElementFactory2 Members

		public bool AcceptsParent(object parent)
		{
			if (parent is Component)
				return true;
			return false;
		}

		/// <summary>
		/// The cast to Component is unchecked, so a call for a parent that AcceptsParent rejected
		/// throws instead of returning an item.
		/// </summary>
		public object Create(object parent)
		{
			VisualizationExtensionItem item = new VisualizationExtensionItem();
			((Component)parent).AddObject(item);
			return item;
		}

		public string Name
		{
			get { return FactoryStrings.VisualizationExtensionItemFactoryName; }
		}

		public string Description
		{
			get { return FactoryStrings.VisualizationExtensionItemFactoryDescription; }
		}

		public System.Drawing.Icon Icon
		{
			get { return Resources.VisualEditorSmall; }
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
