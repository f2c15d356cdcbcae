// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IUserdefType2 : PELTELOR.ElreVia.Core.LanguageModel.IUserdefType, PELTELOR.ElreVia.Core.LanguageModel.IType
    {
        string NameExpression { get; }
    }
}
