// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public interface IParser4 : PELTELOR.ElreVia.Core.LanguageModel.IParser3
    {
        PELTELOR.ElreVia.Core.LanguageModel.IExpression ParseExpression();
    }
}
