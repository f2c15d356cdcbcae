// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IMTokenId : PELTELOR.ElreVia.Composer.IMToken
    {
        string Name { get; }

        PELTELOR.ElreVia.Composer.IPos Pos { get; }
    }
}
