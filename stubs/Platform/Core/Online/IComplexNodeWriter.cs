// Stand-in for the platform (declared from what its callers use).
using System.IO;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IComplexNodeWriter
    {
        int Size { get; }

        int Count { get; }

        IDataNodeWriter AddDataTag(long tAG_USER_PASSWORD, ContentAlignment align40);

        IComplexNodeWriter AddComplexTag(long arg0);

        void WriteTo(BinaryWriter wr);

        void RemoveAt(int iIndex_Container);
    }
}
