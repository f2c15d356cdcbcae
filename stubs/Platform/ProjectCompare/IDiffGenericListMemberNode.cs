// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A member of a list in the compare tree; the list algorithm gives it its place.</summary>
    public interface IDiffGenericListMemberNode
    {
        int VirtualIndex { get; set; }
    }
}
