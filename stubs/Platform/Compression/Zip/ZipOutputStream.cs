// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Compression.Zip
{
    public class ZipOutputStream : System.IO.MemoryStream
    {
        public ZipOutputStream(object fs)
        {
        }

        public void Finish()
        {
            throw new System.NotImplementedException();
        }

        public void PutNextEntry(PELTELOR.ElreVia.Compression.Zip.ZipEntry zipEntry)
        {
            throw new System.NotImplementedException();
        }

        public void SetComment(string arg0)
        {
            throw new System.NotImplementedException();
        }

        public void SetLevel(int compressionLevel)
        {
            throw new System.NotImplementedException();
        }

    }
}
