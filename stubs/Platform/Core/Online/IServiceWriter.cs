// Stand-in for the platform's service writer: a complete service request.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IServiceWriter : IServiceNodeWriter
    {
        int MaxContentSize { get; }
    }
}
