// Stand-in for the platform (declared from what its callers use): how a global frame selection is
// assigned; its first two values line up with the visual element's AssignType.
namespace PELTELOR.ElreVia.Core
{
    public enum GlobalAssignType
    {
        Direct = 0,
        Expression = 1,
        Indirect = 2
    }
}
