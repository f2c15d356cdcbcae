// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IServiceTagReader : IEnumerable<IServiceTagReader>
    {
        int TagId { get; }

        int UnreadContentSize { get; }

        bool IsDataTag { get; }

        int ContentSize { get; }

        uint ReadUInt();

        int ReadInt();

        IServiceTagEnumerator GetEnumerator();

        byte[] ReadBytes(int iSize);

        short ReadShort();

        ushort ReadUShort();

        ulong ReadULong();

        byte[] ReadBytes();

        byte ReadByte();

        string ReadString(Encoding aSCII);

        long ReadLong();
    }
}
