// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IMemberAccess
    {
        PELTELOR.ElreVia.Composer.IInstanceAccess Right { get; }

        PELTELOR.ElreVia.Composer.IInstanceAccess Left { get; }
    }
}
