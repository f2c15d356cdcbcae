// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IParameterSet4 : PELTELOR.ElreVia.Core.LanguageModel.IParameterSet3
    {
        bool AlwaysMapping { get; set; }
    }
}
