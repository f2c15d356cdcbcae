/*
 * Package item that binds one keyboard shortcut to one command, given by GUID, in the shortcut
 * configuration of a target profile and call data value. The XML constructor reads Command,
 * Shortcut and an optional Annotation. Create, overwrite and delete load the configuration from
 * s_cache and assign or unassign that pair. They then queue the inherited SaveConfiguration
 * through FinalizeFrameConfiguration with the profile and call data value. The target checksum is
 * "1" only when the shortcut is already among those assigned to the command.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.PackageManagement.Properties;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
	[Serializable]
	internal class AssignShortcutItem : AbstractAssignShortcutItem, IAssignShortcutItem, IItemRequiresTargetProfile,
		IItemRequiresMultipleCalls, IHasAssociatedOnlineHelpTopic
	{
		private Guid _commandGuid;

		internal AssignShortcutItem(XmlElement element) : base(element)
		{
			if(element == null) {
				throw new ArgumentNullException("element");
			}
			// Only Command, Shortcut and Annotation children are accepted, with no attributes;
			// Command and Shortcut are required.
			XmlHelper.CheckAllowedElementsNoAttributes(element, new string[]{"Command", "Shortcut", "Annotation"});
			this._commandGuid = XmlHelper.GetRequiredGuidElement(element, "Command");
			this._shortcut = XmlHelper.GetRequiredShortcutElement(element, "Shortcut");
			this._stAnnotation = XmlHelper.GetOptionalStringElement(element, "Annotation");
		}

		internal AssignShortcutItem()
		{
		}

		[Browsable(true)]
		[Mandatory(MandatoryCheckType.Guid)]
		[TypeConverter(typeof(GuidConverter))]
		[LocalizedDisplayNameAttribute("PropertyGridAssignShortcutItemDisplayNameAttributeCommand")]
		[LocalizedDescriptionAttribute("PropertyGridAssignShortcutItemDescriptionAttributeCommand")]
		public Guid CommandGuid
		{
			get
			{
				return this._commandGuid;
			}
			set
			{
				this._commandGuid = value;
			}
		}

		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			if(context == null) {
				throw new ArgumentNullException("context");
			}
			Debug.Assert(s_cache != null);
			IShortcutConfiguration shortcutConfiguration = s_cache.LoadShortcutConfiguration(context.CurrentTargetProfile, context.CurrentCallDataValue);
			// The change is made in the loaded configuration; writing it happens through the
			// finalization step, which sets bNeedRestart.
			shortcutConfiguration.AssignShortcut(this.CommandGuid, this._shortcut);
			FinalizeFrameConfiguration(context, new FinalizationDelegate(SaveConfiguration), new string[]{context.CurrentTargetProfile, context.CurrentCallDataValue}, out bNeedRestart);
		}

		public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			// same as create
			this.CreateTarget(context,out bNeedRestart);
		}

		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			if(context == null) {
				throw new ArgumentNullException("context");
			}
			Debug.Assert(s_cache != null);
			IShortcutConfiguration shortcutConfiguration = s_cache.LoadShortcutConfiguration(context.CurrentTargetProfile, context.CurrentCallDataValue);
			// Removes only this command and shortcut pair; the shortcut stays bound to any other
			// command.
			shortcutConfiguration.UnassignShortcut(this.CommandGuid, this._shortcut);
			FinalizeFrameConfiguration(context, new FinalizationDelegate(SaveConfiguration), new string[]{context.CurrentTargetProfile, context.CurrentCallDataValue}, out bNeedRestart);
		}

		public override string GetDataId(IPackageInstallationContext context)
		{
			// Command, shortcut, profile and user together form the id, so the same binding for
			// another user or profile is separate data. A null call data value shows as empty, for
			// example "Command=<guid>;Shortcut=CtrlS;Profile=P;User=".
			return string.Format("Command={0};Shortcut={1};Profile={2};User={3}", this.CommandGuid.ToString(), this.Shortcut.ToString(), context.CurrentTargetProfile, context.CurrentCallDataValue);
		}

		public override string GetTargetChecksum(IPackageInstallationContext context)
		{
			if(context == null) {
				throw new ArgumentNullException("context");
			}
			Debug.Assert(s_cache != null);
			IShortcutConfiguration shortcutConfiguration = s_cache.LoadShortcutConfiguration(context.CurrentTargetProfile, context.CurrentCallDataValue);
			// A missing configuration or a command with no shortcuts gives null; otherwise the
			// exact shortcut value is searched for among those assigned.
			Shortcut[] assignedShortcuts = shortcutConfiguration != null ? shortcutConfiguration.GetShortcuts(this.CommandGuid) : null;
			if(assignedShortcuts != null && Array.IndexOf<Shortcut> (assignedShortcuts, this._shortcut) >= 0) {
				return "1";
			} else {
				return null;
			}
		}

		// overrides from AbstractItem and AbstractFrameConfigurationItem
		[System.ComponentModel.Browsable(false)]
		public override ItemKind Kind
		{
			get { return ItemKind.AssignShortcut; }
		}
		[System.ComponentModel.Browsable(false)]
		public override string NativeKindText
		{
			get { return "Assign shortcut"; }
		}
		[System.ComponentModel.Browsable(false)]
		public override IEnumerable<string> LocalizedKindTexts
		{
			get { return base.GetLocalizedKindTexts("AssignShortcutItem"); }
		}
		
		public string GetOnlineHelpKeyword()
		{
			return null;
		}
		
		public string GetOnlineHelpUrl()
		{
			return "ELREVIA_Package_Designer.chm::/PD_AssignShortcut.htm";
		}
		
		public override string GetKindText()
		{
			return Resources.AssignShortcutItem;
		}
	}
}
