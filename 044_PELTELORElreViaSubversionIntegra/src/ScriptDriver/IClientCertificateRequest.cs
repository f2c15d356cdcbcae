using PELTELOR.ElreVia.Core.Components ;

namespace PELTELOR.ElreVia.SubversionIntegration.ScriptDriver
{
	/// <summary>
	/// Interface representing an client certificate request to the host system.
	/// </summary>
	[ReleasedInterface]
	public interface IClientCertificateRequest
	{
		/// <summary>
		/// The only member; it is settable so the script can answer with a certificate file.
		/// </summary>
		string certificatefile { get; set; }
	}
}
