// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PropertyView
{
    public enum PropertyViewNodeExpansionType
    {
        All,
        None,
        AsBefore,
        NextExpanded
    }
}
