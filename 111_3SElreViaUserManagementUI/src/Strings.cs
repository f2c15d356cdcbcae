// The plug-in's texts (Strings.resx beside this file), in the form the resource designer writes.
namespace PELTELOR.ElreVia.UserManagementUI
{
	using System.Globalization;
	using System.Resources;

	/// <summary>
	/// All texts are reached through static members; an instance made through the internal
	/// constructor carries no state.
	/// </summary>
	internal class Strings
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		internal Strings()
		{
		}

		internal static ResourceManager ResourceManager
		{
			get
			{
				// ReferenceEquals is a plain reference test; the manager is created on the first
				// text read and reused afterwards, with no lock around the check.
				if (object.ReferenceEquals(resourceMan, null))
				{
					// The base name must equal the embedded resource's full name, or each
					// GetString call throws MissingManifestResourceException.
					resourceMan = new ResourceManager("PELTELOR.ElreVia.UserManagementUI.Strings", typeof(Strings).Assembly);
				}

				return resourceMan;
			}
		}

		/// <summary>
		/// Shared by every getter below; null leaves the choice to the calling thread's current UI
		/// culture.
		/// </summary>
		internal static CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		/// <summary>
		/// Each getter looks up the key equal to its own name; a key absent from the resources
		/// returns null.
		/// </summary>
		internal static string Close
		{
			get { return ResourceManager.GetString("Close", resourceCulture); }
		}

		internal static string LoginNameRequired
		{
			get { return ResourceManager.GetString("LoginNameRequired", resourceCulture); }
		}

		internal static string PasswordMgr_MasterPasswordRequired
		{
			get { return ResourceManager.GetString("PasswordMgr_MasterPasswordRequired", resourceCulture); }
		}

		internal static string PasswordMgr_OpenPasswordMgr
		{
			get { return ResourceManager.GetString("PasswordMgr_OpenPasswordMgr", resourceCulture); }
		}

		internal static string PasswordMgr_Password
		{
			get { return ResourceManager.GetString("PasswordMgr_Password", resourceCulture); }
		}

		internal static string PasswordMgr_SaveCredentials
		{
			get { return ResourceManager.GetString("PasswordMgr_SaveCredentials", resourceCulture); }
		}

		internal static string PasswordMgr_Subject
		{
			get { return ResourceManager.GetString("PasswordMgr_Subject", resourceCulture); }
		}

		internal static string PasswordMgr_UseCredentials
		{
			get { return ResourceManager.GetString("PasswordMgr_UseCredentials", resourceCulture); }
		}

		internal static string PasswordMgr_UserName
		{
			get { return ResourceManager.GetString("PasswordMgr_UserName", resourceCulture); }
		}

		internal static string PasswordMismatch
		{
			get { return ResourceManager.GetString("PasswordMismatch", resourceCulture); }
		}

		internal static string PromptClearPasswordManager
		{
			// Renaming a property here needs the same rename in the resource entry, or it returns
			// null.
			get { return ResourceManager.GetString("PromptClearPasswordManager", resourceCulture); }
		}
	}
}
