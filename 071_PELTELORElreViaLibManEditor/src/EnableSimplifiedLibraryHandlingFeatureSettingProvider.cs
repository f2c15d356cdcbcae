/*
 * Declares the "enable-simplified-library-handling" feature setting in the library management
 * group, on by default and writable. Its get and set hooks return the value they receive, and the
 * after-set hook does nothing.
 */
#region #using Directives

using System;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Components;
#endregion

namespace PELTELOR.ElreVia.LibManEditor
{
	#region #Declarations

	[TypeGuid("{37014AEC-A437-4a7c-A710-BB95B230506D}")]
	public class EnableSimplifiedLibraryHandlingFeatureSettingProvider : IFeatureSettingProvider
	{
        #region IFeatureSettingProvider members

		public string Id
		{
			get { return "enable-simplified-library-handling"; }
		}

		public Guid GroupProvider
		{
			// Links the setting to the library management group via FeatureGroupProvider.TypeGuid.
			get { return FeatureGroupProvider.TypeGuid; }
		}

		public string Name
		{
			get { return Strings.EnableSimplifiedLibraryHandlingFeatureSettingProvider_Name; }
		}

		public string Description
		{
			get { return Strings.EnableSimplifiedLibraryHandlingFeatureSettingProvider_Description; }
		}

		public bool DefaultValue
		{
			// On unless changed by the user, unlike the repository dialog setting.
			get { return true; }
		}

		public FeatureSettingAccess Access
		{
			get { return FeatureSettingAccess.ReadWrite; }
		}

		public bool HookBeforeSet(bool bValue)
		{
			// Passes the requested value through, so no set is rejected or changed.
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
