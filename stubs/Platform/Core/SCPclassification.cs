// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SCPclassification
    {
        public SCPclassification()
        {
        }
        public int version { get; set; }

        public byte ProfileID { get; set; }
    }
}
