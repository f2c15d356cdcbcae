using System.Collections.Generic ;
using PELTELOR.ElreVia.Core.Components ;

namespace PELTELOR.ElreVia.SubversionIntegration.ScriptDriver
{
	/// <summary>
	/// Interface representing an server trust request to the host system.
	/// </summary>
	[ReleasedInterface]
	public interface IServerTrustRequest
	{
		string certificate_value { get; }
		string issuer { get; }
		/// <summary>
		/// The validity dates come as strings rather than DateTime, so they must be parsed before
		/// being compared as dates.
		/// </summary>
		string valid_until { get; }
		string valid_from { get; }
		string fingerprint { get; }
		string common_name { get; }
		SvnCertificateTrustFailures failures { get; }
		IDictionary<object, object> explanations { get; }
		/// <summary>
		/// This is the only settable member and carries the script's answer to the trust prompt.
		/// </summary>
		bool accepted { get; set; }
	}
}
