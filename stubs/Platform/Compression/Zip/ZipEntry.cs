// Stand-in for the platform's zip library: an entry of a zip file, by name.
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Compression.Zip
{
    public class ZipEntry
    {
        public ZipEntry(string stName)
        {
            if (stName == null)
                throw new ArgumentNullException("stName");
            Name = stName;
            DateTime = DateTime.Now;
        }

        /// <summary>An entry of the same name and date (to write an entry read elsewhere again).</summary>
        public ZipEntry(ZipEntry entry)
            : this(entry.Name)
        {
            DateTime = entry.DateTime;
        }

        public string Name { get; set; }

        public DateTime DateTime { get; set; }

        public bool IsDirectory
        {
            get { return Name.EndsWith("/") || Name.EndsWith("\\"); }
            set { }
        }

        public long Crc { get; set; }

        /// <summary>The uncompressed size (of an entry read from a zip file).</summary>
        public long Size { get; set; }

        public GeneralBitFlags BitFlags { get; set; }
    }
}
