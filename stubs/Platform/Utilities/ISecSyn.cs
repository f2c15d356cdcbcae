// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ISecSyn : PELTELOR.ElreVia.Utilities.IEntrySyn
    {
        System.Collections.Generic.IList<PELTELOR.ElreVia.Utilities.IEntrySyn> Entries { get; }

        string Target { get; }

        PELTELOR.ElreVia.Composer.ISourcePos Pos { get; }

        System.Collections.Generic.IList<string> Modifiers { get; }

        string Name { get; }
    }
}
