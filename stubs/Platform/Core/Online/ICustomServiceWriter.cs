// Stand-in for the platform's custom service writer: a service request without tags.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ICustomServiceWriter : IServiceWriter
    {
    }
}
