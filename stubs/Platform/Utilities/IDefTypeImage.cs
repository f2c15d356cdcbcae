// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IDefTypeImage : PELTELOR.ElreVia.Composer.IDefType
    {
    }
}
