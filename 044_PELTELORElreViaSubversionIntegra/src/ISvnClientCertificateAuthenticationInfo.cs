namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Authentication information for client certificates.
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute()]
	public interface ISvnClientCertificateAuthenticationInfo : ISvnAuthenticationInfo
	{
		/// <summary>
		/// Path to client certificate you want to use.
		/// You may set this to null if you do not want to handle any file or got cancelled.
		/// If you want to cancel you shall also set CancelEventArgs.Cancelled to true.
		/// If Cancelled is false however, you may even forget to specifiy a certificate file,
		/// the library will then query you with the next attempt.
		/// </summary>
		string CertificateFile
		{
			// Null is a valid value. Only Cancel decides whether authentication stops. Leaving it
			// null without cancelling leads to another query.
			get;
			set;
		}
	}
}
