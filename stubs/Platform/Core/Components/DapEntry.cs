// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class DapEntry
    {
        public string dapID { get; set; }

        public int gsdmlID { get; set; }
    }
}
