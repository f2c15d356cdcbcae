// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DataTagWriter
    {
        public DataTagWriter(int arg0, PELTELOR.ElreVia.Core.ComplexNodeWriter csw, PELTELOR.ElreVia.Core.Online.TargetByteOrder targetByteOrder, object align40)
        {
        }
        public void WriteTo(System.IO.BinaryWriter wr)
        {
            throw new System.NotImplementedException();
        }

        public void Write(uint s_Crc_Version)
        {
            throw new System.NotImplementedException();
        }

        public void AlignWithFillByte(byte arg0)
        {
            throw new System.NotImplementedException();
        }

        public void Write(string applicationName, System.Text.Encoding aSCII)
        {
            throw new System.NotImplementedException();
        }
    }
}
