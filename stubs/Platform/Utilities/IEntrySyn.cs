// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IEntrySyn
    {
        ISourcePos Pos { get; }

        string Name { get; }

        IList<string> Modifiers { get; }
    }
}
