// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;

namespace PELTELOR.ElreVia.Compression.Zip
{
    public class ZipFile
    {
        public ZipFile(object fs)
        {
        }
        public Stream GetInputStream(ZipEntry entry)
        {
            throw new NotImplementedException();
        }

        public void Close()
        {
            throw new NotImplementedException();
        }

        public ZipEntry GetEntry(string stLine)
        {
            throw new NotImplementedException();
        }
    }
}
