// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DongleEncryption : System.Exception
    {
        public DongleEncryption()
        {
        }
        public object SecretData { get; set; }

        public object Clone()
        {
            throw new System.NotImplementedException();
        }

        public void Write(System.IO.Stream stream)
        {
            throw new System.NotImplementedException();
        }

        public void Read(System.IO.Stream stream)
        {
            throw new System.NotImplementedException();
        }
    }
}
