using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration.ScriptDriver
{
	/// <summary>
	/// An authentication request, that contains username and password fields
	/// which the event handler can set, when it has gathered valid results
	/// </summary>
	[ReleasedInterface]
	public interface IUsernamePasswordAuthenticationRequest : IAuthenticationRequest
	{
		/// <summary>
		/// Username for the authentication.
		/// </summary>
		string username { get; set; }
		
		/// <summary>
		/// Password for the authentication.
		/// </summary>
		string password { get; set; }
		
		/// <summary>
		/// Initial username suggested by the caller.
		/// </summary>
		string initialusername { get; }
	}
}
