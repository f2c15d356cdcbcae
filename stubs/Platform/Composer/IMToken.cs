// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Composer
{
    public interface IMToken
    {
        PELTELOR.ElreVia.Composer.ITokPos Pos { get; }

        EMTokenType TokenType { get; }
    }
}
