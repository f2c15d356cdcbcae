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
    }
}
