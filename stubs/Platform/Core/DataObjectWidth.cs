// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DataObjectWidth
    {
        public string IDN { get; set; }

        public object Value { get; set; }
    }
}
