// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Filter
{
    public class Mandatory
    {
        public object Type { get; set; }
    }
}
