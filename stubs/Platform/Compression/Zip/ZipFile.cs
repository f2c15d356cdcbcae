// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Compression.Zip
{
    public class ZipFile
    {
        public ZipFile(object fs)
        {
        }
        public System.IO.Stream GetInputStream(PELTELOR.ElreVia.Compression.Zip.ZipEntry entry)
        {
            throw new System.NotImplementedException();
        }

        public void Close()
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Compression.Zip.ZipEntry GetEntry(string stLine)
        {
            throw new System.NotImplementedException();
        }
    }
}
