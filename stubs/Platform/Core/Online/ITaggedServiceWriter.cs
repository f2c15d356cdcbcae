// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Online
{
    public interface ITaggedServiceWriter : IServiceWriter
    {
        int Size { get; }

        IDataNodeWriter AddDataTag(int tAG_GROUP_MANAGEMENT_FLAGS, object align40);

        IComplexNodeWriter AddComplexTag(long tAG_USER_DATA);
    }
}
