// Stand-in for the platform (declared from what its callers use): the visualization's trace variable,
// third version, shown only while a variable is set.
namespace PELTELOR.ElreVia.VisualElem
{
    public interface ITraceMgrVariable3 : ITraceMgrVariable2
    {
        string VisibilityVariableName { get; set; }
    }
}
