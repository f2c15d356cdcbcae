// Stand-in for the platform's language model: where a pragma attribute may stand.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public enum AttributeScope
    {
        Parameter,
        Method
    }
}
