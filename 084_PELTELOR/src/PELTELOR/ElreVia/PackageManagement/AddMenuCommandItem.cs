/*
 * Installs, checks and removes one command entry in a menu configuration that the shared s_cache
 * loads per target profile and call data value. CreateTarget resolves the target popup from either
 * the structured InsertionPath2 or the '::'-separated localized InsertionPath, and builds any
 * missing popups along the way. It then inserts the command, plus a separator if requested, at the
 * computed index and hands a save callback to FinalizeFrameConfiguration. GetTargetChecksum
 * reports whether the command already exists, which OverwriteTarget uses to avoid duplicates.
 * DeleteTarget removes the first matching command from the resolved popup. Popup lookups try
 * neutral names first and then each defined culture, so a path matches if it matches in any one
 * language.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Security.Permissions;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;
using Properties = PELTELOR.ElreVia.PackageManagement.Properties;


namespace PELTELOR.ElreVia.PackageManagement
{
	[Serializable]
	internal class AddMenuCommandItem : AbstractAddCommandItem, IAddMenuCommandItem2, IAddMenuCommandItem, IItemRequiresTargetProfile, IItemRequiresMultipleCalls, IItemRequiresEnvironmentPrerequisites, IHasAssociatedOnlineHelpTopic
	{
		#region Constructors
		internal AddMenuCommandItem(XmlElement element, Package package)
			: base(element, true, package)
		{
		}

		/// <summary>
		/// Starts with a structured path holding one empty popup, so items created in the designer
		/// use InsertionPath2 rather than the string path.
		/// </summary>
		internal AddMenuCommandItem()
		{
			_insertionPath2 = new InsertionPath();
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Hidden from the property grid, where InsertionPath2 is edited instead.
		/// </summary>
		[Browsable(false)]
		public override ILocalizedString InsertionPath
		{
			get
			{
				return base.InsertionPath;
			}
			set
			{
				base.InsertionPath = value;
			}
		}
		#endregion

		#region IItem Members
		[Browsable(false)]
		public override ItemKind Kind
		{
			get { return ItemKind.AddMenuCommand; }
		}

		[Browsable(false)]
		public override string NativeKindText
		{
			get { return "Add menu command"; }
		}

		[Browsable(false)]
		public override IEnumerable<string> LocalizedKindTexts
		{
			get { return GetLocalizedKindTexts("AddMenuCommandItem"); }
		}

		public override string GetKindText()
		{
			return Properties.Resources.AddMenuCommandItem;
		}

		[Browsable(true)]
		[TypeConverter(typeof(InsertionPath2Converter))]
		[Mandatory(MandatoryCheckType.Null)]
		[LocalizedDisplayName("PropertyGridAddMenuCommandItemDisplayNameAttributeInsertionPath2")]
		[LocalizedDescription("PropertyGridAddMenuCommandItemDescriptionAttributeInsertionPath2")]
		public IInsertionPath InsertionPath2
		{
			get
			{
				return _insertionPath2;
			}
			set
			{
				_insertionPath2 = value;
			}
		}
		#endregion

		#region IHasAssociatedOnlineHelpfTopic Members
		public string GetOnlineHelpKeyword()
		{
			return null;
		}

		public string GetOnlineHelpUrl()
		{
			return "ELREVIA_Package_Designer.chm::/PD_AddMenuCommand.htm";
		}
		#endregion

		#region IItem Members
		/// <remarks>
		/// Any menu path referenced in the target profile (frame configuration) will be interpreted as equal,
		/// as we have a unique command ID anyway.
		/// </remarks>
		public override string GetTargetChecksum(IPackageInstallationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			Debug.Assert(s_cache != null);
			// Returns "1" when the loaded configuration's FindCommandMenuItem finds the command,
			// otherwise null. A null result therefore means the command is not installed for this
			// profile and call data value.
			IMenuConfiguration existingMenuConfiguration = s_cache.LoadMenuConfiguration(context.CurrentTargetProfile, context.CurrentCallDataValue);

			return (existingMenuConfiguration != null && existingMenuConfiguration.FindCommandMenuItem(this.CommandGuid) != null) ? "1" : null;
		}

		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			Debug.Assert(s_cache != null);
			IMenuConfiguration menuConfiguration = s_cache.LoadMenuConfiguration(context.CurrentTargetProfile, context.CurrentCallDataValue);

			IPopupMenuItem popupMenuItem;

			// InsertionPath2 is used whenever it is set, and the string path only when it is not.
			// Missing popups are created so the insertion always has a parent.
			if (InsertionPath2 != null)
			{
				popupMenuItem = FindPopupMenuItem(menuConfiguration, InsertionPath2);
				if (popupMenuItem == null)
					popupMenuItem = CreatePopupMenuItem(menuConfiguration, InsertionPath2);
			}
			else
			{
				popupMenuItem = FindPopupMenuItem(menuConfiguration, InsertionPath);
				if (popupMenuItem == null)
					popupMenuItem = CreatePopupMenuItem(menuConfiguration, InsertionPath);
			}

			int nIndex;
			// When the reference command is not in the popup, Before falls back to the top and
			// After to the bottom. Example: with items [X, Y, Z], After Y gives index 2, so the
			// command lands between Y and Z; After an absent command gives index 3.
			switch (InsertionPosition.Where)
			{
				case Where.First:
					nIndex = 0;
					break;
				case Where.Last:
					nIndex = popupMenuItem.Items.Count;
					break;
				case Where.Before:
					nIndex = FindCommandMenuItem(popupMenuItem.Items, InsertionPosition.CommandGuid);
					if (nIndex < 0)
						nIndex = 0;
					break;
				case Where.After:
					nIndex = FindCommandMenuItem(popupMenuItem.Items, InsertionPosition.CommandGuid);
					if (nIndex >= 0)
						nIndex++;
					else
						nIndex = popupMenuItem.Items.Count;
					break;
				default:
					nIndex = popupMenuItem.Items.Count;
					break;
			}

			// The separator is inserted at the same index afterwards, which pushes the command
			// down by one, so the separator ends up directly above the command.
			popupMenuItem.Items.Insert(nIndex, menuConfiguration.CreateCommandMenuItem(CommandGuid));
			if (BeginGroup)
				popupMenuItem.Items.Insert(nIndex, menuConfiguration.CreateSeparatorMenuItem());

			// Saving is deferred through FinalizeFrameConfiguration. Profile and call data value
			// are passed as a two-element array that SaveConfiguration unpacks.
			FinalizeFrameConfiguration(context, SaveConfiguration, new string[] { context.CurrentTargetProfile, context.CurrentCallDataValue }, out bNeedRestart);
		}

		private void SaveConfiguration(object finalizationData, out bool bNeedRestart)
		{
			// Expects exactly [profile, call data value]; any other shape raises
			// ArgumentException. A successful save always requests a restart.
			string[] profileAndCallDataValue = finalizationData as string[];
			if (profileAndCallDataValue == null || profileAndCallDataValue.Length != 2)
				throw new ArgumentException("finalizationData");

			Debug.Assert(s_cache != null);
			s_cache.SaveMenuConfiguration(profileAndCallDataValue[0], profileAndCallDataValue[1]);

			bNeedRestart = true;
		}

		public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			// An existing entry of the command is kept as it is, so it is not inserted a second time.
			if (GetTargetChecksum(context) != null)
			{
				bNeedRestart = false;
				return;
			}
			CreateTarget(context, out bNeedRestart);
		}

		/// <summary>
		/// Looks up the popup without creating it. If the popup or the command is missing, nothing
		/// changes and no restart is requested. Only the first matching command is removed, so any
		/// separator and any popups added by CreateTarget stay in place.
		/// </summary>
		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			Debug.Assert(s_cache != null);
			IMenuConfiguration menuConfiguration = s_cache.LoadMenuConfiguration(context.CurrentTargetProfile, context.CurrentCallDataValue);

			IPopupMenuItem popupMenuItem;

			if (InsertionPath2 != null)
				popupMenuItem = FindPopupMenuItem(menuConfiguration, InsertionPath2);
			else
				popupMenuItem = FindPopupMenuItem(menuConfiguration, InsertionPath);

			if (popupMenuItem == null)
			{
				bNeedRestart = false;
				return;
			}

			int nIndex = FindCommandMenuItem(popupMenuItem.Items, CommandGuid);
			if (nIndex < 0)
			{
				bNeedRestart = false;
				return;
			}

			popupMenuItem.Items.RemoveAt(nIndex);

			FinalizeFrameConfiguration(context, SaveConfiguration, new string[] { context.CurrentTargetProfile, context.CurrentCallDataValue }, out bNeedRestart);
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Walks the path one prefix length at a time. Prefixes of i parts are looked up until one
		/// is not found, keeping the deepest popup that exists; popups are then created for parts
		/// i-1 onward, each nested in the previous one. Example: for File::Export::PDF with only
		/// File present, i=1 finds File, i=2 fails, and Export and PDF are created under File. This
		/// is called only after the full-path lookup failed, so some prefix length fails to match.
		/// New popups are appended at the end of their parent.
		/// </summary>
		private static IPopupMenuItem CreatePopupMenuItem(IMenuConfiguration menuConfiguration, ILocalizedString lstInsertionPath)
		{
			Debug.Assert(menuConfiguration != null);
			Debug.Assert(lstInsertionPath != null);

			IPopupMenuItem popupMenuItem = null;

			for (int i = 1; ; i++)
			{
				IPopupMenuItem existingPopupMenuItem = FindPopupMenuItem(menuConfiguration, lstInsertionPath, i);
				// existing resource found
				if (existingPopupMenuItem != null)
				{
					popupMenuItem = existingPopupMenuItem;
					continue;
				}

				string[] neutralNames = Split(lstInsertionPath.NeutralString);
				for (int j = i - 1; j < neutralNames.Length; j++)
				{
					IPopupMenuItem createdPopupMenuItem = menuConfiguration.CreatePopupMenuItem(neutralNames[j]);
					// Each culture's localized path is split the same way, and its j-th part, when
					// present, becomes the popup's name in that culture. A shorter localized path
					// leaves the deeper popups without a name in that culture.
					foreach (CultureInfo ci in lstInsertionPath.DefinedCultures)
					{
						string[] localizedNames = Split(lstInsertionPath.GetLocalizedString(ci));
						if (localizedNames != null && j < localizedNames.Length)
							createdPopupMenuItem.LocalizedNames[ci] = localizedNames[j];
					}

					if (popupMenuItem == null)
						menuConfiguration.Items.Add(createdPopupMenuItem);
					else
						popupMenuItem.Items.Add(createdPopupMenuItem);

					popupMenuItem = createdPopupMenuItem;
				}
				break;
			}

			return popupMenuItem;
		}

		/// <summary>
		/// Uses the same prefix walk as the string overload, but takes names from each IPopup. Each
		/// created popup is placed by its own insertion position through AddPopupMenuItem instead
		/// of being appended.
		/// </summary>
		private static IPopupMenuItem CreatePopupMenuItem(IMenuConfiguration menuConfiguration, IInsertionPath insertionPath)
		{
			Debug.Assert(menuConfiguration != null);
			Debug.Assert(insertionPath != null);

			IPopupMenuItem popupMenuItem = null;

			for (int i = 1; ; i++)
			{
				IPopupMenuItem existingPopupMenuItem = FindPopupMenuItem(menuConfiguration, insertionPath, i);
				// existing resource found
				if (existingPopupMenuItem != null)
				{
					popupMenuItem = existingPopupMenuItem;
					continue;
				}

				for (int j = i - 1; j < insertionPath.Popups.Length; j++)
				{
					IPopupMenuItem createdPopupMenuItem = menuConfiguration.CreatePopupMenuItem(insertionPath.Popups[j].Name.NeutralString);
					foreach (CultureInfo ci in insertionPath.Popups[j].Name.DefinedCultures)
						createdPopupMenuItem.LocalizedNames[ci] = insertionPath.Popups[j].Name.GetLocalizedString(ci);

					if (popupMenuItem == null)
						AddPopupMenuItem(menuConfiguration, menuConfiguration.Items, createdPopupMenuItem, insertionPath.Popups[j].InsertionPosition);
					else
						AddPopupMenuItem(menuConfiguration, popupMenuItem.Items, createdPopupMenuItem, insertionPath.Popups[j].InsertionPosition);

					popupMenuItem = createdPopupMenuItem;
				}
				break;
			}
			return popupMenuItem;
		}

		/// <summary>
		/// A non-empty CommandGuid makes Before or After refer to a command entry; otherwise it
		/// refers to a sibling popup matched by name. As in CreateTarget, a missing reference puts
		/// Before at index 0 and After at the end.
		/// </summary>
		private static void AddPopupMenuItem(IMenuConfiguration menuConfiguration, IList<IMenuItemBase> itemList, IPopupMenuItem item, IPopupInsertionPosition position)
		{
			Debug.Assert(menuConfiguration != null);
			Debug.Assert(itemList != null);
			Debug.Assert(item != null);
			Debug.Assert(position != null);

			int i;
			switch (position.Where)
			{
			case Where.First:
				i = 0;
				break;
			case Where.Last:
				i = itemList.Count;
				break;
			case Where.Before:
				if (position.CommandGuid != System.Guid.Empty)
					i = FindCommandMenuItem(itemList, position.CommandGuid);
				else
					i = FindPopupMenuItem(itemList, position.PopupName);
				if (i < 0)
					i = 0;
				break;
			case Where.After:
				if (position.CommandGuid != System.Guid.Empty)
					i = FindCommandMenuItem(itemList, position.CommandGuid);
				else
					i = FindPopupMenuItem(itemList, position.PopupName);
				if (i >= 0)
					i++;
				else
					i = itemList.Count;
				break;
			default:
				i = itemList.Count;
				break;
			}

			itemList.Insert(i, item);
		}

		private static IPopupMenuItem FindPopupMenuItem(IMenuConfiguration menuConfiguration, ILocalizedString lstInsertionPath)
		{
			return FindPopupMenuItem(menuConfiguration, lstInsertionPath, int.MaxValue);
		}

		private static IPopupMenuItem FindPopupMenuItem(IMenuConfiguration menuConfiguration, IInsertionPath insertionPath)
		{
			return FindPopupMenuItem(menuConfiguration, insertionPath, int.MaxValue);
		}

		/// <summary>
		/// Tries the neutral path first, then each defined culture's path, and returns the first
		/// popup the configuration finds. The path is split on '::' and cut to at most
		/// nNumberOfPathPartsToConsider parts; int.MaxValue keeps every part.
		/// </summary>
		private static IPopupMenuItem FindPopupMenuItem(IMenuConfiguration menuConfiguration, ILocalizedString lstInsertionPath, int nNumberOfPathPartsToConsider)
		{
			Debug.Assert(menuConfiguration != null);
			Debug.Assert(lstInsertionPath != null);
			for (int i = 0; i < lstInsertionPath.DefinedCultures.Length + 1; i++)
			{
				string st;
				if (i == 0)
					st = lstInsertionPath.NeutralString;
				else
					st = lstInsertionPath.GetLocalizedString(lstInsertionPath.DefinedCultures[i - 1]);

				string[] subStrings = Split(st);
				if (subStrings.Length > nNumberOfPathPartsToConsider)
					Array.Resize<string>(ref subStrings, nNumberOfPathPartsToConsider);

				IPopupMenuItem popupMenuItem = menuConfiguration.FindPopupMenuItem(null, subStrings);
				if (popupMenuItem != null)
					return popupMenuItem;
			}
			return null;
		}

		private static IPopupMenuItem FindPopupMenuItem(IMenuConfiguration menuConfiguration, IInsertionPath insertionPath, int nNumberOfPathPartsToConsider)
		{
			Debug.Assert(menuConfiguration != null);
			Debug.Assert(insertionPath != null);

			// Collects the union of cultures defined by any popup in the path, using the
			// dictionary as a set, so each culture is tried once for the whole path.
			Dictionary<CultureInfo, object> definedCultures = new Dictionary<CultureInfo, object>();
			foreach (IPopup popup in insertionPath.Popups)
				foreach (CultureInfo ci in popup.Name.DefinedCultures)
					definedCultures[ci] = null;

			List<CultureInfo> definedCultureList = new List<CultureInfo>(definedCultures.Keys);

			for (int i = 0; i < definedCultureList.Count + 1; i++)
			{
				string[] subStrings;
				if (i == 0)
					subStrings = Array.ConvertAll<IPopup, string>(insertionPath.Popups, delegate(IPopup popup) { return popup.Name.NeutralString; });
				else
					subStrings = Array.ConvertAll<IPopup, string>(insertionPath.Popups, delegate(IPopup popup) { return popup.Name.GetLocalizedString(definedCultureList[i - 1]); });

				if (subStrings.Length > nNumberOfPathPartsToConsider)
					Array.Resize<string>(ref subStrings, nNumberOfPathPartsToConsider);

				IPopupMenuItem popupMenuItem = menuConfiguration.FindPopupMenuItem(null, subStrings);
				if (popupMenuItem != null)
					return popupMenuItem;
			}
			return null;
		}

		/// <summary>
		/// Returns the index of the first popup whose default name equals the neutral name, or
		/// whose name in a culture defined by lstName equals that culture's string, ignoring
		/// ampersands. Returns -1 when nothing matches.
		/// </summary>
		private static int FindPopupMenuItem(IList<IMenuItemBase> itemList, ILocalizedString lstName)
		{
			Debug.Assert(itemList != null);
			Debug.Assert(lstName != null);
			for (int i = 0; i < itemList.Count; i++)
				if (itemList[i] is IPopupMenuItem)
				{
					IPopupMenuItem popupMenuItem = (IPopupMenuItem)itemList[i];
					if (StringEqualsIgnoreAmpersands(popupMenuItem.DefaultName, lstName.NeutralString))
						return i;
					foreach (CultureInfo ci in lstName.DefinedCultures)
					{
						string localizedName;
						if (popupMenuItem.LocalizedNames.TryGetValue(ci, out localizedName) && StringEqualsIgnoreAmpersands(localizedName, lstName.GetLocalizedString(ci)))
							return i;
					}
				}
			return -1;
		}

		/// <summary>
		/// Two nulls compare equal and a single null never matches. Ampersands are removed before
		/// comparing, so "&amp;File" equals "File".
		/// </summary>
		private static bool StringEqualsIgnoreAmpersands(string st1, string st2)
		{
			if (st1 == null || st2 == null)
				return st1 == st2;
			return st1.Replace("&", "") == st2.Replace("&", "");
		}

		/// <summary>
		/// Matches only command entries, by GUID, and returns the first index found or -1.
		/// </summary>
		private static int FindCommandMenuItem(IList<IMenuItemBase> itemList, System.Guid commandGuid)
		{
			Debug.Assert(itemList != null);
			for (int i = 0; i < itemList.Count; i++)
				if (itemList[i] is ICommandMenuItem && ((ICommandMenuItem)itemList[i]).CommandGuid == commandGuid)
					return i;
			return -1;
		}

		/// <summary>
		/// Splits on '::' and drops empty parts, so "A::::B" gives [A, B]; null gives an empty
		/// array.
		/// </summary>
		private static string[] Split(string st)
		{
			if (st != null)
				return st.Split(SEPARATOR, StringSplitOptions.RemoveEmptyEntries);

			return new string[0];
		}
		#endregion

		#region Overridden IItem methods
		/// <summary>
		/// Returns true when the frame configuration does not expose per-profile menu file paths,
		/// or when the menu file for this profile and call data value is not writable. A null file
		/// path needs no elevation.
		/// </summary>
		public override bool RequiresElevation(IPackageInstallationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			// check whether the user has write access to the file
			Debug.Assert(s_cache != null);
			IFrameConfiguration2 frameConfiguration2 = s_cache.FrameConfiguration as IFrameConfiguration2;
			// requiring elevation is the default assumption when not running on a system that supports multiple
			// menu configuration in file store
			if (frameConfiguration2 == null)
				return true;

			string st = frameConfiguration2.GetMenuConfigurationFilePath(context.CurrentTargetProfile, context.CurrentCallDataValue);
			if (st != null && !Common.WriteAccess(st))
				return true;

			return false;
		}
		#endregion

		#region Fields
		/// <summary>
		/// Delimiter between popup names in a string insertion path.
		/// </summary>
		private static readonly string[] SEPARATOR = new string[] { "::" };
		#endregion
	}
}
