// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IDirectVariable
    {
        int[] Components { get; }

        DirectVariableLocation Location { get; }

        DirectVariableSize Size { get; }
        bool Incomplete { get; }
    }
}
