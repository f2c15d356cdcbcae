// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IImports
    {
        string Name { get; }

        PELTELOR.ElreVia.Composer.ISourcePos Pos { get; }
    }
}
