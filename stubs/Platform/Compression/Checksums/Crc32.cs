// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Compression.Checksums
{
    public class Crc32
    {
        public Crc32()
        {
        }
        public long Value { get; set; }

        public void Update(byte[] buf, int arg1, int bytesRead)
        {
            throw new NotImplementedException();
        }

        public void Update(object buffer)
        {
            throw new NotImplementedException();
        }

        public void Reset()
        {
            throw new NotImplementedException();
        }
    }
}
