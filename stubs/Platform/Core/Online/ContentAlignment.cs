// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Online
{
    public class ContentAlignment
    {
        public static ContentAlignment Align40 { get; set; }

        public static ContentAlignment Align42 { get; set; }

        public ContentAlignment(int arg0, int arg1)
        {
        }
        public int Modulus { get; set; }

        public int Remainder { get; set; }
    }
}
