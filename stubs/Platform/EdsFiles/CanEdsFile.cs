// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;

namespace PELTELOR.ElreVia.EdsFiles
{
    public class CanEdsFile
    {
        public static int GetBase(ref string str)
        {
            throw new NotImplementedException();
        }

        public CanEdsFile(string devEdsFileName)
        {
        }

        public CanEdsFile(Stream stream, string stFilePath)
        {
        }
    }
}
