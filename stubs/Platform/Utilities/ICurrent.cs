// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ICurrent
    {
        int TagId { get; }

        string ReadString(System.Text.Encoding encoding);

        uint ReadUInt();

        byte[] ReadBytes();
    }
}
