// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IMDecl
    {
        IEnumerable<ISec> Sections { get; }

        IMDeclSyn DeclSyn { get; }

        IDecl ImplementedBy { get; }

        IMDecl Imports { get; }

        IList<IEntry> FindByPath(string arg0, string arg1);

        IEnumerable<IEntry> FindByPath(string stSecName);

        ISec FindSec(string arg0, string arg1);
    }
}
