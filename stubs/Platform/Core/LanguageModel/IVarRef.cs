// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVarRef
    {
        System.Guid ApplicationGuid { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo AddressInfo { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IExpression WatchExpression { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ISourcePosition Position { get; }

        object ConstantValue { get; }

        bool GetFlag(PELTELOR.ElreVia.Core.LanguageModel.VarRefFlag implicitMonitoringActive);
    }
}
