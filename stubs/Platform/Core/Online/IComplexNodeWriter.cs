// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IComplexNodeWriter
    {
        int Size { get; }

        int Count { get; }

        PELTELOR.ElreVia.Core.Online.IDataNodeWriter AddDataTag(long tAG_USER_PASSWORD, PELTELOR.ElreVia.Core.Online.ContentAlignment align40);

        PELTELOR.ElreVia.Core.Online.IComplexNodeWriter AddComplexTag(long arg0);

        void WriteTo(System.IO.BinaryWriter wr);

        void RemoveAt(int iIndex_Container);
    }
}
