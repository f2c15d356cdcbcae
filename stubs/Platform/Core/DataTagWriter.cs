// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public class DataTagWriter
    {
        public DataTagWriter(int arg0, ComplexNodeWriter csw, TargetByteOrder targetByteOrder, object align40)
        {
        }
        public void WriteTo(BinaryWriter wr)
        {
            throw new NotImplementedException();
        }

        public void Write(uint s_Crc_Version)
        {
            throw new NotImplementedException();
        }

        public void AlignWithFillByte(byte arg0)
        {
            throw new NotImplementedException();
        }

        public void Write(string applicationName, Encoding aSCII)
        {
            throw new NotImplementedException();
        }
    }
}
