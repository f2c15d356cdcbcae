// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IMToken
    {
        object[] Pos { get; }

        PELTELOR.ElreVia.Composer.EMTokenType TokenType { get; }
    }
}
