// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IEntrySyn
    {
        PELTELOR.ElreVia.Composer.ISourcePos Pos { get; }

        string Name { get; }

        System.Collections.Generic.IList<string> Modifiers { get; }
    }
}
