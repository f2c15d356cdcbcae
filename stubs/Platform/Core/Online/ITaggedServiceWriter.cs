// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ITaggedServiceWriter : PELTELOR.ElreVia.Core.Online.IServiceWriter
    {
        int Size { get; }

        PELTELOR.ElreVia.Core.Online.IDataNodeWriter AddDataTag(int tAG_GROUP_MANAGEMENT_FLAGS, object align40);

        PELTELOR.ElreVia.Core.Online.IComplexNodeWriter AddComplexTag(long tAG_USER_DATA);
    }
}
