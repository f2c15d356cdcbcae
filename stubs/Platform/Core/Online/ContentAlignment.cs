// Stand-in for the platform's content alignment of a service tag: the tag header is padded so that
// the content starts at Remainder modulo Modulus.
namespace PELTELOR.ElreVia.Core.Online
{
    public class ContentAlignment
    {
        public static readonly ContentAlignment Align40 = new ContentAlignment(4, 0);

        public static readonly ContentAlignment Align42 = new ContentAlignment(4, 2);

        public ContentAlignment(int nModulus, int nRemainder)
        {
            Modulus = nModulus;
            Remainder = nRemainder;
        }

        public int Modulus { get; private set; }

        public int Remainder { get; private set; }
    }
}
