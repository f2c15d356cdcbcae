using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Event data for SubversionService.Authenticate.
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedClassAttribute()]
	public class SvnAuthenticationEventArgs : HandledCancelEventArgs
	{
		private readonly ISvnAuthenticationInfo _authenticationInfo;

		/// <summary>
		/// Create a new instance.
		/// </summary>
		/// <param name="authenticationInfo"><see cref="AuthenticationInfo"/></param>
		public SvnAuthenticationEventArgs(ISvnAuthenticationInfo authenticationInfo)
		{
			// Stored without a null check. Handled and Cancel both start false.
			_authenticationInfo = authenticationInfo;
		}

		/// <summary>
		/// Describes the kind of authentication
		/// </summary>
		public ISvnAuthenticationInfo AuthenticationInfo
		{
			get
			{
				return _authenticationInfo;
			}
		}
	}
}
