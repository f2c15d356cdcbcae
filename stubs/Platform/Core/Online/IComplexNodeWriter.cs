// Stand-in for the platform's complex node writer: a node that holds data tags and complex tags.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IComplexNodeWriter : IServiceNodeWriter
    {
        int Count { get; }

        IDataNodeWriter AddDataTag(long lTagId, ContentAlignment alignment);

        IComplexNodeWriter AddComplexTag(long lTagId);

        void RemoveAt(int nIndex);
    }
}
