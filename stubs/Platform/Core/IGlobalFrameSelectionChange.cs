// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IGlobalFrameSelectionChange
    {
        string IndexExpression { get; }

        string AssignExpression { get; }

        string AssignDirectly { get; }

        GlobalAssignType Type { get; }
    }
}
