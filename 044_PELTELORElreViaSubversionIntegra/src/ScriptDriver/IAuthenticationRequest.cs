using System ;
using PELTELOR.ElreVia ;
using PELTELOR.ElreVia.Core ;
using PELTELOR.ElreVia.Core.Components ;

namespace PELTELOR.ElreVia.SubversionIntegration.ScriptDriver
{
	/// <summary>
	/// Interface representing an authentication request to the host system.
	/// </summary>
	[ReleasedInterface]
	public interface IAuthenticationRequest
	{
		/// <summary>
		/// The settable members (handled, cancel, save) carry the script's answer; the rest
		/// describe the prompt.
		/// </summary>
		bool handled { get; set; }
		bool cancel { get; set; }		
		SvnAuthenticationType type { get; }
		string realm{ get; }
		Uri realm_url { get; }		
		bool may_save { get; }
		bool save { get; set; }
	}
}
