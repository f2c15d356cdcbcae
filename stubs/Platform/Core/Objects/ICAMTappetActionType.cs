// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ICAMTappetActionType
    {
        object SWITCH_VIA_SIGNAL { get; }

        object SWITCH_OFF { get; }

        object SWITCH_ON { get; }

        object NO_ACTION { get; }
    }
}
