// Stand-in for the platform's data node writer: a tag whose content is raw data, written in the
// byte order of the target.
using System.Text;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IDataNodeWriter : IServiceNodeWriter
    {
        /// <summary>Appends fill bytes until the content ends on the tag's alignment.</summary>
        void AlignWithFillByte(byte byFill);

        void Write(bool bValue);

        void Write(byte byValue);

        void Write(sbyte sbyValue);

        void Write(short nValue);

        void Write(ushort usValue);

        void Write(int nValue);

        void Write(uint uiValue);

        void Write(long lValue);

        void Write(ulong ulValue);

        void Write(float fValue);

        void Write(double dValue);

        void Write(byte[] byValues);

        void Write(byte[] byValues, int nOffset, int nCount);

        /// <summary>Writes the string in the encoding, followed by a terminating zero.</summary>
        void Write(string stValue, Encoding encoding);
    }
}
