// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription
{
    public interface IAssignmentDescription
    {
    }
}
