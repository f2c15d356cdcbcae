// Stand-in for the platform (declared from what its callers use).
using System.Text;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ICurrent
    {
        int TagId { get; }

        string ReadString(Encoding encoding);

        uint ReadUInt();

        byte[] ReadBytes();
    }
}
