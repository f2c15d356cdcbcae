// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Composer
{
    public interface IMTokenLit : IMToken
    {
        TypeClass Class { get; }

        object Value { get; }

        string LitValue { get; }
    }
}
