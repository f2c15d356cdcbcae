// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public enum HitCountCondition
    {
        None,
        Unconditional,
        EqualTo,
        GreatereEqualTo,
        MultipleOf,
        Disabled,
        Ignore,
        Always
    }
}
