// Stand-in for the platform (declared from what its callers use).
using System.Text;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IDataNodeWriter
    {
        int AvailableBytes { get; }

        int Size { get; }

        void Write(object tmpData);

        void AlignWithFillByte(int arg0);

        void Write(string stApplication, Encoding aSCII);

        void Write(byte[] filename, int arg1, int length);
    }
}
