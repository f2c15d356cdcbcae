// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IToken
    {
        TokenType Type { get; }

        int Length { get; }

        int SourceOffset { get; }

        int SourceLine { get; }
    }
}
