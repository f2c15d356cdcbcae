/*
 * Declares the "hide-system-libraries" feature setting in the library management group, on by
 * default and writable. Its hooks return values unchanged and do nothing after a set.
 */
#region #using Directives

using System;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Components;
#endregion

namespace PELTELOR.ElreVia.LibManEditor
{
	#region #Declarations

	[TypeGuid("{ACF4E0B9-98CC-43ef-864F-5C8241E38669}")]
	public class HideSystemLibrariesFeatureSettingsProvider : IFeatureSettingProvider
	{
        #region IFeatureSettingProvider members

		public string Id
		{
			get { return "hide-system-libraries"; }
		}

		public Guid GroupProvider
		{
			// Group membership comes from FeatureGroupProvider's TypeGuid attribute.
			get { return FeatureGroupProvider.TypeGuid; }
		}

		public string Name
		{
			get { return Strings.HideSystemLibrariesFeatureSettingsProvider_Name; }
		}

		public string Description
		{
			get { return Strings.HideSystemLibrariesFeatureSettingsProvider_Description; }
		}

		public bool DefaultValue
		{
			// System libraries are hidden unless the user turns this off.
			get { return true; }
		}

		public FeatureSettingAccess Access
		{
			get { return FeatureSettingAccess.ReadWrite; }
		}

		public bool HookBeforeSet(bool bValue)
		{
			// Identity hook, so any requested value is stored as given.
			return bValue;
		}

		public void HookAfterSet(bool bValue)
		{
		}

		public bool HookGet(bool bValue)
		{
			return bValue;
		}
        #endregion
	}
	#endregion
}
