// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;

namespace PELTELOR.ElreVia.Compression.Zip
{
    public class ZipOutputStream : MemoryStream
    {
        public ZipOutputStream(object fs)
        {
        }

        public void Finish()
        {
            throw new NotImplementedException();
        }

        public void PutNextEntry(ZipEntry zipEntry)
        {
            throw new NotImplementedException();
        }

        public void SetComment(string arg0)
        {
            throw new NotImplementedException();
        }

        public void SetLevel(int compressionLevel)
        {
            throw new NotImplementedException();
        }

    }
}
