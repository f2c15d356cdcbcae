// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IDefSpec : PELTELOR.ElreVia.Composer.IEntrySpec
    {
        PELTELOR.ElreVia.Composer.IDefType Type { get; }

        string Name { get; }
    }
}
