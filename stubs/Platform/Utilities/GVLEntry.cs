// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class GVLEntry
    {
        public GVLEntry(string stName, string stNormalizedType, int arrayLength)
        {
        }
        public object ArrayLength { get; set; }

        public object Type { get; set; }
    }
}
