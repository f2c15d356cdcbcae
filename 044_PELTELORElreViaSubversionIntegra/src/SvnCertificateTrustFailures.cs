using System;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Why a server certificate is not trusted (flags; the members beyond None are not known from
	/// the callers).
	/// </summary>
	[Flags]
	public enum SvnCertificateTrustFailures
	{
		None = 0,
	}
}
