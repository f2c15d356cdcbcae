// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICodegenerator3 : PELTELOR.ElreVia.Core.LanguageModel.ICodegenerator2
    {
        bool GetProperty(PELTELOR.ElreVia.Core.CodegeneratorProperties cgpIsStackDisplacementReverse);
    }
}
