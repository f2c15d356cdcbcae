// Stand-in for the platform's complex node writer: a node that holds data tags and complex tags.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IComplexNodeWriter : IServiceNodeWriter
    {
        int Count { get; }

        IDataNodeWriter AddDataTag(uint nTagId, ContentAlignment alignment);

        IComplexNodeWriter AddComplexTag(uint nTagId);

        void RemoveAt(int nIndex);
    }
}
