// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class RawStackSection
    {
        public RawStackSection(object binReader, object flags, uint offset, uint size, int pointerSize)
        {
        }
        public byte[] GetRawData(int epIndex, object aiw)
        {
            throw new NotImplementedException();
        }
    }
}
