/*
 * Builds display entries that pair an AttachedElementLocation value with localized text and an
 * icon taken from embedded resources. The constructor is private, so instances come only from
 * CreateInstance. CreateInstance picks the text with a switch on the value, loads the icon through
 * the engine's resource manager, and passes both to the IconSupportingDescription base. ToString
 * returns the display name, so list controls that call ToString show the localized text.
 */
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;
using static PELTELOR.ElreVia.Core.SystemInstances;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Common
{
	#region class AttachedElementLocationDescription
	/// <summary>
	/// Display name and icon of an attached element location.
	/// </summary>
	sealed class AttachedElementLocationDescription : IconSupportingDescription
	{
		#region static factory
		
		internal static AttachedElementLocationDescription CreateInstance(AttachedElementLocation location)
		{
			// Every branch of the switch assigns this, so it is never null when the object is
			// built.
			string stDisplayName = null;
			
			switch (location)
			{
				case(AttachedElementLocation.Undefined):
					stDisplayName = Strings.ElementLocation_Undefined_Text;
					break;
				
				case(AttachedElementLocation.Above):
					stDisplayName = Strings.ElementLocation_Above_Text;
					break;

				case(AttachedElementLocation.AboveLeftAligned):
					stDisplayName = Strings.ElementLocation_AboveLeftAligned_Text;
					break;

				case(AttachedElementLocation.AboveRightAligned):
					stDisplayName = Strings.ElementLocation_AboveRightAligned_Text;
					break;

				case(AttachedElementLocation.Below):
					stDisplayName = Strings.ElementLocation_Below_Text;
					break;

				case(AttachedElementLocation.BelowLeftAligned):
					stDisplayName = Strings.ElementLocation_BelowLeftAligned_Text;
					break;

				case(AttachedElementLocation.BelowRightAligned):
					stDisplayName = Strings.ElementLocation_BelowRightAligned_Text;
					break;

				case(AttachedElementLocation.Left):
					stDisplayName = Strings.ElementLocation_Left_Text;
					break;

				case(AttachedElementLocation.LeftTopAligned):
					stDisplayName = Strings.ElementLocation_LeftTopAligned_Text;
					break;

				case(AttachedElementLocation.LeftBottomAligned):
					stDisplayName = Strings.ElementLocation_LeftBottomAligned_Text;
					break;

				case(AttachedElementLocation.Right):
					stDisplayName = Strings.ElementLocation_Right_Text;
					break;

				case(AttachedElementLocation.RightTopAligned):
					stDisplayName = Strings.ElementLocation_RightTopAligned_Text;
					break;

				case(AttachedElementLocation.RightBottomAligned):
					stDisplayName = Strings.ElementLocation_RightBottomAligned_Text;
					break;
				
				// A value with no case, such as an integer cast to the enum, gets the text "???".
				// Its icon is still looked up from the value.
				default:
					stDisplayName = "???";
					break;
			}
			
			// The resource name comes from the enum's ToString. For example, AboveLeftAligned
			// gives "PELTELOR.ElreVia.VisualEditor.Resources.LocationAboveLeftAligned.ico", so
			// renaming an enum member means renaming the icon resource too. An unnamed numeric
			// value such as 42 gives "Location42.ico".
			string stIconFileName = string.Format("PELTELOR.ElreVia.VisualEditor.Resources.Location{0}.ico", location);
			// The resource manager receives this type together with the composed resource name.
			Icon icon = SystemInstances.Engine.ResourceManager.GetIcon(typeof(AttachedElementLocationDescription), stIconFileName);
	
			return new AttachedElementLocationDescription(location, stDisplayName, icon);
		}
		#endregion
		
		#region private attributes
		
		/// <summary>
		/// Keeps the enum value so callers can tell which location this entry stands for.
		/// </summary>
		private AttachedElementLocation _location;
		#endregion
		
		#region properties
		
		internal AttachedElementLocation Location
		{	
			get { return _location; }
		}
		
		#endregion

		#region Construction / Destruction

		/// <summary>
		/// The display name and icon are held by the base class; this class adds only the location.
		/// </summary>
		private AttachedElementLocationDescription(AttachedElementLocation location, string stDisplayName, Icon icon)
		: base(icon, stDisplayName)
		{
			_location = location;
		}
		#endregion
		
		#region Overrides 

		public override string ToString()
		{
			return DisplayName;
		}
		#endregion
	}
	#endregion
}
