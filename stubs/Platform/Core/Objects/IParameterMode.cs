// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IParameterMode
    {
        PELTELOR.ElreVia.Core.LanguageModel.ParameterMode AliasParameter { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ParameterMode MultiParameter { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ParameterMode SingleParameter { get; }
    }
}
