#region Using Directives

using PELTELOR.ElreVia.Core.Components;
#endregion

namespace PELTELOR.ElreVia.PropertyView
{
	#region PropertyViewNodeItemFactory
	/// <summary>
	/// Factory that creates empty <see cref="PropertyViewNode"/> and <see cref="PropertyViewItem"/> objects.
	/// </summary>
	[TypeGuid("{2464F36C-FAA7-4680-AB6D-44DA67CA9035}")]
	public class PropertyViewNodeItemFactory : IPropertyViewNodeItemFactory
	{
		#region IPropertyViewNodeItemFactory Members
		/// <summary>
		/// Creates a new, empty <see cref="PropertyViewNode"/>.
		/// </summary>
		public IPropertyViewNode CreatePropertyViewNode()
		{
			// Returns a blank node with no model, parent or item; the caller fills these in.
			return new PropertyViewNode();
		}

		/// <summary>
		/// Creates a new, empty <see cref="PropertyViewItem"/>.
		/// </summary>
		public IPropertyViewItem CreatePropertyViewItem()
		{
			// Returns a blank item; its renderer and editor factories stay null until set.
			return new PropertyViewItem();
		}
		#endregion
	}
	#endregion
}
