using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>
    /// Allows to change accepted failures, unknow reported errors are removed. Does not know hostname/host since 1.6! Either you do your own manipulation on the membr properties, or
    /// you know the host you asked for. Since only exactly the same hosts should get the same certificate, you can ask your ISvnObjectId instance once more for its repository url.
    /// </summary>
    [ReleasedInterface]
    public interface ISvnSslServerTrustAuthenticationInfo : ISvnAuthenticationInfo
    {
        /// <summary>
        /// ValidFrom and ValidUntil are strings, not DateTime, so parse them before comparing
        /// dates. AcceptedFailures is the only writable member, and Failures keeps what was
        /// reported.
        /// </summary>
        string CertificateValue { get; }
        string Issuer { get; }
        string ValidUntil { get; }
        string ValidFrom { get; }
        string Fingerprint { get; }
        string CommonName { get; }

        SvnCertificateTrustFailures AcceptedFailures { get; set; }
        IDictionary<SvnCertificateTrustFailures, string> FailureExplanations { get; }
        SvnCertificateTrustFailures Failures { get; }
    }
}
