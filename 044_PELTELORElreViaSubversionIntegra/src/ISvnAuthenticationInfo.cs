using System;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Base class for authentication information
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute()]
	public interface ISvnAuthenticationInfo
	{
		/// <summary>
		/// Type of the authentication info.
		/// </summary>
		SvnAuthenticationType AuthenticationType
		{
			get;
		}

		/// <summary>
		/// The authentication realm if any - see the svn book about authentication realms.
		/// </summary>
		string Realm
		{
			get;
		}

		/// <summary>
		/// The reamls url
		/// </summary>
		Uri RealmUrl
		{
			get;
		}

		/// <summary>
		/// May you save the credentials on disk?
		/// </summary>
		bool MaySave
		{
			// Read-only. It tells a handler whether it may set Save.
			get;
		}

		/// <summary>
		/// True if you have set the new credentials on adding a new provider.
		/// This propertiy has no meening if you create a ISvnAuthenticationInfo
		/// for calls into SubversionDispatcher.AuthenticationInfo.
		/// </summary>
		bool Save
		{
			get;
			// Writable so the handler can send its choice back through the same object.
			set;
		}
	}
}
