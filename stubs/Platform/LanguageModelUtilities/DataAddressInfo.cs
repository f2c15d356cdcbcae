// Stand-in for the platform's address information of a variable that the compiler placed in a data
// area: the area, the byte offset and the size; it is no bit access.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public class DataAddressInfo : IAbsoluteAddressInfo
    {
        public DataAddressInfo(int nArea, int nOffset, int nSize)
        {
            Area = nArea;
            Offset = nOffset;
            Size = nSize;
        }

        public int Area { get; private set; }

        public int Offset { get; private set; }

        public int Size { get; private set; }

        public byte BitOffset
        {
            get { return 255; }
        }
    }
}
