// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IMDeclSyn
    {
        PELTELOR.ElreVia.Utilities.IEntrySyn ModuleName { get; }

        System.Collections.Generic.IList<PELTELOR.ElreVia.Utilities.ISecSyn> Sections { get; }

        PELTELOR.ElreVia.Composer.ISourcePos Pos { get; }

        PELTELOR.ElreVia.Utilities.IEntrySyn Imports { get; }

        PELTELOR.ElreVia.Utilities.IEntrySyn ImplementedBy { get; }
    }
}
