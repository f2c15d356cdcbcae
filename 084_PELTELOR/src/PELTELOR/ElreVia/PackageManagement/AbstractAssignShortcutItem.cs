/*
 * Base for package items that change keyboard shortcut assignments, holding the one Shortcut value
 * that subclasses act on. Subclasses load the shortcut configuration from the shared s_cache and
 * edit it for a target profile and call data value. They then hand SaveConfiguration to the
 * finalization step with those two strings so the change gets written. GetCallDataValues gives the
 * list of users plus one null entry, and RequiresElevation checks whether the keyboard
 * configuration file for that profile and user can be written.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.PackageManagement.Properties;

namespace PELTELOR.ElreVia.PackageManagement
{
	[Serializable]
	internal abstract class AbstractAssignShortcutItem : AbstractFrameConfigurationItem, IItemRequiresEnvironmentPrerequisites
	{
		/// <summary>
		/// Filled by subclass constructors from the required Shortcut XML element, or through the
		/// Shortcut property.
		/// </summary>
		protected Shortcut _shortcut;

		/// <summary>
		/// The element is not read here; each subclass constructor parses its own allowed child
		/// elements.
		/// </summary>
		internal AbstractAssignShortcutItem(XmlElement element)
		{ }
		
		internal AbstractAssignShortcutItem()
		{ }

		[Browsable(true)]
		[LocalizedDisplayNameAttribute("PropertyGridAssignShortcutItemDisplayNameAttributeShortcut")]
		[LocalizedDescriptionAttribute("PropertyGridAssignShortcutItemDescriptionAttributeShortcut")]
		public Shortcut Shortcut
		{
			get
			{
				return this._shortcut;
			}
			set
			{
				this._shortcut = value;
			}
		}

		public override string GetDataText()
		{
			return this._shortcut.ToString();
		}

		public override string GetSourceChecksum(IPackageInstallationContext context)
		{
			// A fixed value, so the source side of the checksum comparison is the same on every
			// call.
			return "1";
		}

		/// <summary>
		/// Expects exactly two strings, target profile then call data value, as subclasses pack
		/// them; any other shape throws ArgumentException. A successful save always reports that a
		/// restart is needed.
		/// </summary>
		protected void SaveConfiguration(object finalizationData, out bool bNeedRestart)
		{
			string[] data = finalizationData as string[];
			if(data == null || data.Length != 2) {
				throw new ArgumentException("finalizationData");
			}
			Debug.Assert(s_cache != null);
			s_cache.SaveShortcutConfiguration(data[0], data[1]);
			bNeedRestart = true;
		}

		/// <summary>
		/// Appends one null after the enumerated users, so two users become three entries with null
		/// last, which gives the list an entry with no user.
		/// </summary>
		public string[] GetCallDataValues()
		{
			string[] users = Common.EnumerateUsers();
			Array.Resize(ref users, users.Length + 1);
			users[users.Length - 1] = null;
			return users;
		}
		
		/// <summary>
		/// Returns true when the frame configuration is not an IFrameConfiguration2, since the file
		/// path cannot be asked for then; a null path counts as writable.
		/// </summary>
		public override bool RequiresElevation(IPackageInstallationContext context)
		{
			// shortcut configuration is user defined, we only need elevation if
			// the target file is not writable
			if(context == null) {
				throw new ArgumentNullException("context");
			}

			Debug.Assert(s_cache != null);
			IFrameConfiguration2 frameConfiguration = s_cache.FrameConfiguration as IFrameConfiguration2;
			if(frameConfiguration == null) {
				return true;
			}
			string shortcutConfigurationFile = frameConfiguration.GetKeyboardConfigurationFilePath(context.CurrentTargetProfile, context.CurrentCallDataValue);
			if(shortcutConfigurationFile != null && !Common.WriteAccess(shortcutConfigurationFile)) {
				return true;
			}

			return false;
		}
	}
}
