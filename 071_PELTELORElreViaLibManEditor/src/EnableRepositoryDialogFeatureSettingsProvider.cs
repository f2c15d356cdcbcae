/*
 * Declares the "enable-repository-dialog" feature setting in the library management group, off by
 * default and writable. Its hooks pass values through unchanged, so stored and read values are
 * never altered.
 */
#region #using Directives

using System;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Components;

#endregion

namespace PELTELOR.ElreVia.LibManEditor
{
	#region #Declarations

	[TypeGuid("{938D4A79-81EC-4a83-8363-AB558A1A1594}")]
	public class EnableRepositoryDialogFeatureSettingsProvider : IFeatureSettingProvider
	{
        #region IFeatureSettingProvider members

		public string Id
		{
			get { return "enable-repository-dialog"; }
		}

		public Guid GroupProvider
		{
			// Ties the setting to the group whose GUID comes from FeatureGroupProvider's TypeGuid
			// attribute.
			get { return FeatureGroupProvider.TypeGuid; }
		}

		public string Name
		{
            get { return Strings.EnableRepositoryDialogFeatureSettingsProvider_Name; }
		}

		public string Description
		{
			get { return Strings.EnableRepositoryDialogFeatureSettingsProvider_Description; }
		}

		public bool DefaultValue
		{
			// Off unless changed by the user.
			get { return false; }
		}

		public FeatureSettingAccess Access
		{
			get { return FeatureSettingAccess.ReadWrite; }
		}

		public bool HookBeforeSet(bool bValue)
		{
			// Returns the requested value as is, so every set is accepted unchanged.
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
