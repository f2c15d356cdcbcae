// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IServiceTagReader : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Online.IServiceTagReader>
    {
        int TagId { get; }

        int UnreadContentSize { get; }

        bool IsDataTag { get; }

        int ContentSize { get; }

        uint ReadUInt();

        int ReadInt();

        PELTELOR.ElreVia.Utilities.IServiceTagEnumerator GetEnumerator();

        byte[] ReadBytes(int iSize);

        short ReadShort();

        ushort ReadUShort();

        ulong ReadULong();

        byte[] ReadBytes();

        byte ReadByte();

        string ReadString(System.Text.Encoding aSCII);

        long ReadLong();
    }
}
