namespace PELTELOR.ElreVia.VisualEditor.Wizards.Common {
	using System.Drawing;
	
	/// <summary>
	/// Describes objects to display with an icon, e.g. in lists.
	/// </summary>
	public abstract class IconSupportingDescription {
		/// <summary>
		/// Both values are fixed at construction; there are no setters.
		/// </summary>
		private Icon _icon;
		private string _stDisplayName;
		
		internal IconSupportingDescription(Icon icon, string stDisplayName) {
			this._icon = icon;
			this._stDisplayName = stDisplayName;
		}
		
		/// <summary>
		/// Gets the icon to display for the visual element.
		/// </summary>
		/// <value>The icon to display for the visual element.</value>
		internal Icon Icon {
			get {
				return this._icon;
			}
		}
		
		/// <summary>
		/// Gets the display name of the visual element.
		/// </summary>
		/// <value>The display name of the visual element.</value>
		internal string DisplayName {
			get {
				return this._stDisplayName;
			}
		}
	}
}
