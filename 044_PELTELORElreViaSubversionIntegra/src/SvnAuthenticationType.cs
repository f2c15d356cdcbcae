/*
 * Authentication kinds: user name, user name with password, SSL client certificate with or without
 * password, and SSL server trust.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    public enum SvnAuthenticationType
    {
        [ReleasedEnumMember]
        Username,
        [ReleasedEnumMember]
        UsernamePassword,
        [ReleasedEnumMember]
        SslClientCertificate,
        [ReleasedEnumMember]
        SslClientCertificatePassword,
        [ReleasedEnumMember]
        SslServerTrust
    }
}
