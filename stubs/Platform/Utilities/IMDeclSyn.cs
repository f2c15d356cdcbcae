// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IMDeclSyn
    {
        IEntrySyn ModuleName { get; }

        IList<ISecSyn> Sections { get; }

        ISourcePos Pos { get; }

        IEntrySyn Imports { get; }

        IEntrySyn ImplementedBy { get; }
    }
}
