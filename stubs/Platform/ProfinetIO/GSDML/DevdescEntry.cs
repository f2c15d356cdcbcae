// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public class DevdescEntry
    {
        public DevdescEntry()
        {
        }
        public DateTime fileDate { get; set; }

        public int gsdmlID { get; set; }

        public string dapID { get; set; }

        public string deviceVersion { get; set; }

        public string devdescID { get; set; }

        public string filename { get; set; }
    }
}
