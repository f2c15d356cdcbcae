// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IDirectVariable
    {
        object[] Components { get; }

        PELTELOR.ElreVia.Core.LanguageModel.DirectVariableLocation Location { get; }

        PELTELOR.ElreVia.Core.LanguageModel.DirectVariableSize Size { get; }
        bool Incomplete { get; }
    }
}
