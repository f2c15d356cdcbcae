using PELTELOR.ElreVia ;
using PELTELOR.ElreVia.Core ;
using PELTELOR.ElreVia.Core.Components ;

namespace PELTELOR.ElreVia.SubversionIntegration.ScriptDriver
{
	/// <summary>
	/// Interface representing an password authentication request to the host system.
	/// </summary>
	[ReleasedInterface]
	public interface IPasswordAuthenticationRequest : IAuthenticationRequest
	{
		/// <summary>
		/// Settable so that the script can supply the password that answers this request.
		/// </summary>
		string password { get; set; }
	}
}
