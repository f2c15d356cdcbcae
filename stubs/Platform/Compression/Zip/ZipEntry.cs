// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Compression.Zip
{
    public class ZipEntry
    {
        public ZipEntry(object entryName)
        {
        }
        public string Name { get; set; }

        public System.DateTime DateTime { get; set; }

        public bool IsDirectory { get; set; }

        public object Crc { get; set; }

        public int Size { get; set; }

        public PELTELOR.ElreVia.Utilities.GeneralBitFlags BitFlags { get; set; }
    }
}
