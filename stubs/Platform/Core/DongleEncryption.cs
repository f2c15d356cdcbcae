// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;

namespace PELTELOR.ElreVia.Core
{
    public class DongleEncryption : Exception
    {
        public DongleEncryption()
        {
        }
        public object SecretData { get; set; }

        public object Clone()
        {
            throw new NotImplementedException();
        }

        public void Write(Stream stream)
        {
            throw new NotImplementedException();
        }

        public void Read(Stream stream)
        {
            throw new NotImplementedException();
        }
    }
}
