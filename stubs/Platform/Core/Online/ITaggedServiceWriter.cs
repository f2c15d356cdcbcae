// Stand-in for the platform's tagged service writer: a service request whose content is a list of tags.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ITaggedServiceWriter : IServiceWriter, IComplexNodeWriter
    {
    }
}
