// Stand-in for the platform (declared from what its callers use): the kind of visualization change
// an API caller configures; its values line up with the visualization element's own ChangeVisuType.
namespace PELTELOR.ElreVia.Controls
{
    public enum ChangeType
    {
        Assignment = 0,
        AssignExpression = 1,
        PreviousVisu = 2,
        NextVisu = 3
    }
}
