/*
 * Package item that adds one command button to a named toolbar in the toolbar configuration of a
 * target profile and call data value, and removes it on uninstall. Each operation loads the
 * configuration from the shared s_cache and finds the toolbar by the neutral or any localized
 * InsertionPath name, creating it when none matches. It then edits the toolbar's item list and
 * passes SaveConfiguration with the profile and call data value to FinalizeFrameConfiguration. The
 * target checksum is "1" when the command is already present, and OverwriteTarget uses this to
 * avoid a second insert.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.PackageManagement.Properties;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
	[Serializable]
	internal class AddToolbarCommandItem : AbstractAddCommandItem, IAddToolbarCommandItem, IItemRequiresTargetProfile,
		IItemRequiresMultipleCalls, IItemRequiresEnvironmentPrerequisites, IHasAssociatedOnlineHelpTopic
	{
		internal AddToolbarCommandItem(XmlElement element, Package package)
			: base(element, false, package)
		{ }
		
		internal AddToolbarCommandItem()
		{ }

		[System.ComponentModel.Browsable(false)]
		public override ItemKind Kind
		{
			get { return ItemKind.AddToolbarCommand; }
		}
		[System.ComponentModel.Browsable(false)]
		public override string NativeKindText
		{
			get { return "Add toolbar command"; }
		}
		[System.ComponentModel.Browsable(false)]
		public override IEnumerable<string> LocalizedKindTexts
		{
			get { return base.GetLocalizedKindTexts("AddToolbarCommandItem"); }
		}
		public override string GetKindText()
		{
			return Resources.AddToolbarCommandItem;
		}
		
		public string GetOnlineHelpKeyword()
		{
			return null;
		}
		
		public string GetOnlineHelpUrl()
		{
			return "ELREVIA_Package_Designer.chm::/PD_AddToolBarCommand.htm";
		}

		/// <summary>
		/// Returns "1" when the loaded configuration reports an item for this command, and null
		/// when it has none or the configuration could not be loaded.
		/// </summary>
		public override string GetTargetChecksum(IPackageInstallationContext context)
		{
			if(context == null) {
				throw new ArgumentNullException("context");
			}
			Debug.Assert(s_cache != null);
			IToolbarConfiguration toolbarConfiguration = s_cache.LoadToolbarConfiguration(context.CurrentTargetProfile, context.CurrentCallDataValue);
			if(toolbarConfiguration != null) {
				if(toolbarConfiguration.FindCommandToolbarItem(base.CommandGuid) != null) {
					return "1";
				} else {
					return null;
				}
			} else {
				return null;
			}
		}

		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			if(context == null) {
				throw new ArgumentNullException("context");
			}
			Debug.Assert(s_cache != null);
			IToolbarConfiguration toolbarConfiguration = s_cache.LoadToolbarConfiguration(context.CurrentTargetProfile, context.CurrentCallDataValue);
			// Without a configuration nothing is inserted, no save is queued and no restart is
			// reported.
			if(toolbarConfiguration == null) {
				bNeedRestart = false;
				return;
			}

			IToolbar toolbar = FindToolbar(toolbarConfiguration);
			if(toolbar == null) {
				toolbar = CreateToolbar(toolbarConfiguration);
			}
			// Before falls back to index 0 and After to the end when the reference command is
			// missing; an unknown Where also appends. With items [A,B,C], After B gives index 2,
			// so the result is [A,B,new,C].
			int index;
			switch (base.InsertionPosition.Where) {
				case Where.First:
					index = 0;
					break;
				case Where.Last:
					index = toolbar.Items.Count;
					break;
				case Where.Before:
					index = FindCommandToolbarItem(toolbar, base.InsertionPosition.CommandGuid);
					if(index < 0) {
						index = 0;
					}
					break;
				case Where.After:
					index = FindCommandToolbarItem(toolbar, base.InsertionPosition.CommandGuid);
					if(index >= 0) {
						index++;
					} else {
						index = toolbar.Items.Count;
					}
					break;
				default:
					index = toolbar.Items.Count;
					break;
			}
			toolbar.Items.Insert(index, toolbarConfiguration.CreateCommandToolbarItem(CommandGuid));
			if(BeginGroup) {
				// The separator goes in at the same index, in front of the command, so BeginGroup
				// with After B yields [A,B,sep,new,C].
				toolbar.Items.Insert(index, toolbarConfiguration.CreateSeparatorToolbarItem());
			}
			
			FinalizeFrameConfiguration(context, new FinalizationDelegate(SaveConfiguration), new string[]{context.CurrentTargetProfile, context.CurrentCallDataValue},out bNeedRestart);
		}

		/// <summary>
		/// Same two-string contract as the base SaveConfiguration: target profile then call data
		/// value, otherwise ArgumentException; success always asks for a restart.
		/// </summary>
		private void SaveConfiguration(object finalizationData, out bool bNeedRestart)
		{
			string[] data = finalizationData as string[];
			if(data == null || data.Length != 2) {
				throw new ArgumentException("finalizationData");
			}

			Debug.Assert(s_cache != null);
			s_cache.SaveToolbarConfiguration(data[0], data[1]);
			bNeedRestart = true;
		}

		public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			// An existing entry of the command is kept as it is, so it is not inserted a second time.
			if(GetTargetChecksum(context) != null) {
				bNeedRestart = false;
				return;
			}
			CreateTarget(context,out bNeedRestart);
		}

		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			if(context == null) {
				throw new ArgumentNullException("context");
			}
			Debug.Assert(s_cache != null);
			IToolbarConfiguration toolbarConfiguration = s_cache.LoadToolbarConfiguration(context.CurrentTargetProfile, context.CurrentCallDataValue);

			// When there is no configuration, no matching toolbar or no command item, nothing is
			// removed and no save is queued.
			IToolbar toolbar = toolbarConfiguration != null ? FindToolbar(toolbarConfiguration) : null;
			if(toolbar == null) {
				bNeedRestart = false;
				return;
			}
			int index = FindCommandToolbarItem(toolbar, CommandGuid);
			if(index < 0) {
				bNeedRestart = false;
				return;
			}
			// Only the first item found for the command is removed.
			toolbar.Items.RemoveAt(index);

			FinalizeFrameConfiguration(context, new FinalizationDelegate(SaveConfiguration), new string[]{context.CurrentTargetProfile, context.CurrentCallDataValue},out bNeedRestart);
		}

		/// <summary>
		/// The new toolbar gets the neutral name, plus a localized name for each defined culture,
		/// and is appended to the configuration's toolbar list.
		/// </summary>
		private IToolbar CreateToolbar(IToolbarConfiguration toolbarConfiguration)
		{
			Debug.Assert(toolbarConfiguration != null);
			IToolbar toolbar = toolbarConfiguration.CreateToolbar(this.InsertionPath.NeutralString);
			foreach(System.Globalization.CultureInfo culture in this.InsertionPath.DefinedCultures) {
				toolbar.LocalizedNames[culture] = this.InsertionPath.GetLocalizedString(culture);
			}
			toolbarConfiguration.Toolbars.Add(toolbar);
			return toolbar;
		}

		/// <summary>
		/// The neutral name is tried first, then each culture's localized name in order, and the
		/// first match wins. With two defined cultures that is at most three lookups, each passing
		/// null as the first argument.
		/// </summary>
		private IToolbar FindToolbar(IToolbarConfiguration toolbarConfiguration)
		{
			Debug.Assert(toolbarConfiguration != null);
			for(int i=0;i<(InsertionPath.DefinedCultures.Length+1);i++) {
				string text;
				if(i==0) {
					text = InsertionPath.NeutralString;
				} else {
					text = InsertionPath.GetLocalizedString(InsertionPath.DefinedCultures[i-1]);
				}
				IToolbar toolbar = toolbarConfiguration.FindToolbar(null, text);
				if(toolbar != null) {
					return toolbar;
				}
			}
			return null;
		}

		/// <summary>
		/// Linear scan over the items that skips non-command items such as separators; returns -1
		/// when the command is not on the toolbar.
		/// </summary>
		private static int FindCommandToolbarItem(IToolbar toolbar, Guid commandGuid)
		{
			for(int i=0;i<toolbar.Items.Count;i++) {
				if(toolbar.Items[i] is ICommandToolbarItem && ((ICommandToolbarItem)toolbar.Items[i]).CommandGuid == commandGuid) {
					return i;
				}
			}
			return -1;
		}

		public override bool RequiresElevation(IPackageInstallationContext context)
		{
			// toolbar configuration is user defined, we only need elevation if
			// the target file is not writable
			if(context == null) {
				throw new ArgumentNullException("context");
			}

			Debug.Assert(s_cache != null);
			// Without IFrameConfiguration2 the file path cannot be asked for, so elevation is
			// assumed; a null path counts as writable.
			IFrameConfiguration2 frameConfiguration = s_cache.FrameConfiguration as IFrameConfiguration2;
			if(frameConfiguration == null) {
				return true;
			}
			string toolbarConfigurationFile = frameConfiguration.GetToolbarConfigurationFilePath(context.CurrentTargetProfile, context.CurrentCallDataValue);
			if(toolbarConfigurationFile != null && !Common.WriteAccess(toolbarConfigurationFile)) {
				return true;
			}

			return false;
		}
	}
}
