// Stand-in for the platform's service tag reader: one tag of a service reply; a data tag is read as
// values in the target's byte order, a complex tag is enumerated for its subtags.
using System.Text;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IServiceTagReader : IServiceTagEnumerator
    {
        int TagId { get; }

        bool IsDataTag { get; }

        bool EndOfContent { get; }

        int ContentSize { get; }

        int UnreadContentSize { get; }

        IServiceTagEnumerator GetEnumerator();

        byte[] ReadBytes(int nMaxBytes);

        byte[] ReadBytes();

        byte ReadByte();

        short ReadShort();

        ushort ReadUShort();

        int ReadInt();

        uint ReadUInt();

        long ReadLong();

        ulong ReadULong();

        string ReadString(Encoding encoding);
    }
}
