namespace PELTELOR.ElreVia.DataSourceObject
{
	using System;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Options;

	/// <summary>
	/// Implements the feature setting of a DataServerObject.
	/// We need a node in options settings, in order that the directive 'FEATURE_DATASERVER' can be used in ST templates.
	/// </summary>
	[TypeGuid("{6CD70577-5BAE-4bf6-9571-0E0DF8A8F12E}")]
	public class DataServerFeatureSettingProvider : IFeatureSettingProvider
	{
		/// <summary>
		/// The guid for object types group provider.
		/// </summary>
		private static readonly Guid GUID_OBJECTTYPESGROUPPROVIDER = new Guid("{9F8DD862-5ACD-45e3-BC9E-44A56F3A2C2B}");

		#region IFeatureSettingProvider Members

		/// <summary>
		/// Gets the unique string id.
		/// </summary>
		public string Id
		{
			// Used as the setting's string id, so changing it breaks lookups by this id.
			get { return "data-server"; }
		}

		/// <summary>
		/// Gets the guid of the group provider.
		/// </summary>
		public Guid GroupProvider
		{
			// Places this setting under the object types group provider.
			get { return GUID_OBJECTTYPESGROUPPROVIDER; }
		}

		/// <summary>
		/// Gets the name of the option.
		/// </summary>
		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DataServerFeatureSettingProvider_Name"); }
		}

		/// <summary>
		/// Gets the description of the option.
		/// </summary>
		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DataServerFeatureSettingProvider_Description"); }
		}

		/// <summary>
		/// Gets the initial value of the option.
		/// </summary>
		public bool DefaultValue
		{
			get { return false; }
		}

		/// <summary>
		/// Gets the access rights which the user has on this option.
		/// </summary>
		public FeatureSettingAccess Access
		{
			get { return FeatureSettingAccess.Full; }
		}

		/// <summary>
		/// Get the value for the option before it is set and returns this value.
		/// </summary>
		/// <param name="bValue">The value.</param>
		/// <returns>
		/// The value to use for set.
		/// If the function follows the interface and returns bValue nothing special happens.
		/// </returns>
		public bool HookBeforeSet(bool bValue)
		{
			// Returns the value unchanged, so setting the option is not altered.
			return bValue;
		}

		/// <summary>
		/// Called after the given option is set.
		/// </summary>
		/// <param name="bValue">The changed setting value.</param>
		public void HookAfterSet(bool bValue)
		{
		}

		/// <summary>
		/// Get the option before it is returned.
		/// </summary>
		/// <param name="bValue">The value of the option.</param>
		/// <returns>The value which is returned to the caller of the 'get' function.</returns>
		public bool HookGet(bool bValue)
		{
			return bValue;
		}

		#endregion
	}
}
