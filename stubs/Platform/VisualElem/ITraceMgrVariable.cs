// Stand-in for the platform (declared from what its callers use): a variable of the visualization's
// trace packet (its name and how its graph and warning areas are drawn).
using PELTELOR.ElreVia.VisualElem.Trace.Common;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface ITraceMgrVariable
    {
        string VariableName { get; set; }

        int GraphColor { get; set; }

        EGraphType GraphType { get; set; }

        float MaxWarningArea { get; set; }

        bool ActivateMaxWarning { get; set; }

        int MaxColor { get; set; }

        float MinWarningArea { get; set; }

        bool ActivateMinWarning { get; set; }

        int MinColor { get; set; }
    }
}
