// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IMTokenLit : PELTELOR.ElreVia.Composer.IMToken
    {
        PELTELOR.ElreVia.Core.LanguageModel.TypeClass Class { get; }

        object Value { get; }

        string LitValue { get; }
    }
}
