// Stand-in for the platform's IOnlineManager interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager5 : IOnlineManager4
    {
        event PELTELOR.ElreVia.Core.OnForcingVariablesEventHandler OnForcingVariables;

        event PELTELOR.ElreVia.Core.OnWritingVariablesEventHandler OnWritingVariables;

        event PELTELOR.ElreVia.Core.OnChangingPreparedValuesEventHandler OnChangingPreparedValues;
    }
}
