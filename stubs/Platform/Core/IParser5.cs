// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IParser5 : PELTELOR.ElreVia.Core.TargetSettings.IParser4
    {
        PELTELOR.ElreVia.Core.LanguageModel.IExpression ParseInitialisation();
    }
}
