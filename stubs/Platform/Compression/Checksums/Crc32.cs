// Stand-in for the platform (declared from what its callers use).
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
            throw new System.NotImplementedException();
        }

        public void Update(object buffer)
        {
            throw new System.NotImplementedException();
        }

        public void Reset()
        {
            throw new System.NotImplementedException();
        }
    }
}
