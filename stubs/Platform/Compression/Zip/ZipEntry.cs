// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Compression.Zip
{
    public class ZipEntry
    {
        public ZipEntry(object entryName)
        {
        }
        public string Name { get; set; }

        public DateTime DateTime { get; set; }

        public bool IsDirectory { get; set; }

        public object Crc { get; set; }

        public int Size { get; set; }

        public GeneralBitFlags BitFlags { get; set; }
    }
}
