// Stand-in for the platform (declared from what its callers use): a variable of the visualization's
// trace packet, the trace manager's variable.
namespace PELTELOR.ElreVia.VisualElem
{
    public interface ITraceMgrVariable : PELTELOR.ElreVia.Core.Online.ITraceMgrVariable
    {
    }
}
