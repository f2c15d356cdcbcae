// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager5 : PELTELOR.ElreVia.Core.Online.IOnlineManager4
    {
        event PELTELOR.ElreVia.Core.OnForcingVariablesEventHandler OnForcingVariables;

        event PELTELOR.ElreVia.Core.OnWritingVariablesEventHandler OnWritingVariables;

        event PELTELOR.ElreVia.Core.OnChangingPreparedValuesEventHandler OnChangingPreparedValues;

        PELTELOR.ElreVia.Core.Online.IOnlineVarRef CreateWatch(PELTELOR.ElreVia.Core.LanguageModel.IVarRef varRef);

        PELTELOR.ElreVia.Core.Online.IOnlineApplication GetApplication(System.Guid onlineApplicationObjectGuid);
    }
}
