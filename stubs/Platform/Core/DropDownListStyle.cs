// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DropDownListStyle
    {
        public PELTELOR.ElreVia.Core.DropDownListStyle Static { get; set; }
    }
}
