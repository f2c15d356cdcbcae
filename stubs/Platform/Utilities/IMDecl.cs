// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IMDecl
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Utilities.ISec> Sections { get; }

        PELTELOR.ElreVia.Utilities.IMDeclSyn DeclSyn { get; }

        PELTELOR.ElreVia.Composer.IDecl ImplementedBy { get; }

        PELTELOR.ElreVia.Utilities.IMDecl Imports { get; }

        System.Collections.Generic.IList<PELTELOR.ElreVia.Utilities.IEntry> FindByPath(string arg0, string arg1);

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Utilities.IEntry> FindByPath(string stSecName);

        PELTELOR.ElreVia.Utilities.ISec FindSec(string arg0, string arg1);
    }
}
