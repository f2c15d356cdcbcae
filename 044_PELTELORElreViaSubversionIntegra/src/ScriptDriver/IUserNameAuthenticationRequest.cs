using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration.ScriptDriver
{
	/// <summary>
	/// An authentication request, that contains a username field
	/// which the event handler can set, when it has gathered valid results
	/// </summary>
	[ReleasedInterface]
	public interface IUserNameAuthenticationRequest : IAuthenticationRequest
	{
		/// <summary>
		/// Username for the authentication.
		/// </summary>
		string username { get; set; }
	}
}
