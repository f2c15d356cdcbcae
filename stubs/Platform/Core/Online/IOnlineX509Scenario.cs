// Stand-in for the platform's IOnlineX509Scenario interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineX509Scenario
    {
        string Component { get; set; }

        string Description { get; set; }

        string DnsName { get; set; }

        string Email { get; set; }

        uint ID { get; set; }

        string IpAddress { get; set; }

        System.Security.Cryptography.X509Certificates.X509KeyUsageFlags KeyUsages { get; set; }

        string Name { get; set; }

        string RegisteredOidName { get; set; }

        PELTELOR.ElreVia.Core.Online.OnlineX509CertStates state { get; set; }

        System.Security.Cryptography.Oid Subject { get; set; }

        string SubjectReadableName { get; set; }

        string Uri { get; set; }

        PELTELOR.ElreVia.Core.Online.OnlineX509CertStates State { get; set; }

        PELTELOR.ElreVia.Core.Online.OnlineX509TrustLevel TrustLevel { get; set; }

        string PlcThumbprint { get; set; }

        System.Collections.Generic.IList<string> KeyUsageExtensions { get; }

        byte[] AccessPlcThumbprint();
    }
}
