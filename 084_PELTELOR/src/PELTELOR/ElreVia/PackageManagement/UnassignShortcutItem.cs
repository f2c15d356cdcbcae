/*
 * Package item that removes one keyboard shortcut from every command it is bound to, in the
 * shortcut configuration of a target profile and call data value. Create and overwrite load the
 * configuration from s_cache, ask which commands use the shortcut and unassign each. Delete makes
 * no change but still queues the save through FinalizeFrameConfiguration. The target checksum is
 * always null, so the target never counts as already present.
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
	internal class UnassignShortcutItem : AbstractAssignShortcutItem, IUnassignShortcutItem, IItemRequiresTargetProfile,
		IItemRequiresMultipleCalls, IHasAssociatedOnlineHelpTopic, IItemShouldBeExecutedUnconditionally
	{
		/// <summary>
		/// Only Shortcut and Annotation are accepted, so a Command element is rejected.
		/// </summary>
		internal UnassignShortcutItem(XmlElement element)
			: base(element)
		{
			if(element == null) {
				throw new ArgumentNullException("element");
			}
			XmlHelper.CheckAllowedElementsNoAttributes(element, new string[]{"Shortcut", "Annotation"});
			this._shortcut = XmlHelper.GetRequiredShortcutElement(element, "Shortcut");
			this._stAnnotation = XmlHelper.GetOptionalStringElement(element, "Annotation");
		}

		internal UnassignShortcutItem()
		{
		}

		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			if(context == null) {
				throw new ArgumentNullException("context");
			}
			Debug.Assert(s_cache != null);
			IShortcutConfiguration shortcutConfiguration = s_cache.LoadShortcutConfiguration(context.CurrentTargetProfile, context.CurrentCallDataValue);
			// If the shortcut is bound to two commands, it is unassigned from both. A null result
			// unassigns nothing, but the save is still queued.
			Guid[] commands = shortcutConfiguration.GetCommands(this._shortcut);
			if(commands != null) {
				foreach(Guid command in commands) {
					shortcutConfiguration.UnassignShortcut(command, this._shortcut);
				}
			}
			FinalizeFrameConfiguration(context, new FinalizationDelegate(SaveConfiguration), new string[]{context.CurrentTargetProfile, context.CurrentCallDataValue}, out bNeedRestart);
		}

		public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			// same as create
			this.CreateTarget(context,out bNeedRestart);
		}

		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			// nothing to do, just save frame configuration
			FinalizeFrameConfiguration(context, new FinalizationDelegate(SaveConfiguration), new string[]{context.CurrentTargetProfile, context.CurrentCallDataValue}, out bNeedRestart);
		}
		
		public string GetOnlineHelpKeyword()
		{
			return null;
		}
		
		public string GetOnlineHelpUrl()
		{
			return "ELREVIA_Package_Designer.chm::/PD_UnassignShortcut.htm";
		}
		
		public override string GetKindText()
		{
			return Resources.UnassignShortcutItem;
		}
		
		// additional overrides for AbstractItem
		[System.ComponentModel.Browsable(false)]
		public override ItemKind Kind
		{
			get { return ItemKind.UnassignShortcut; }
		}
		[System.ComponentModel.Browsable(false)]
		public override string NativeKindText
		{
			get { return "Unassign shortcut"; }
		}
		[System.ComponentModel.Browsable(false)]
		public override IEnumerable<string> LocalizedKindTexts
		{
			get { return base.GetLocalizedKindTexts("UnassignShortcutItem"); }
		}

		public override string GetDataId(IPackageInstallationContext context)
		{
			// The id holds no command, only shortcut, profile and user; for example
			// "Shortcut=F5;Profile=P;User=" when the call data value is null.
			return string.Format("Shortcut={0};Profile={1};User={2}", this.Shortcut.ToString(), context.CurrentTargetProfile, context.CurrentCallDataValue);
		}
		
		/// <summary>
		/// Always null, whatever the configuration holds.
		/// </summary>
		public override string GetTargetChecksum(IPackageInstallationContext context)
		{
			return null;
		}
	}
}
