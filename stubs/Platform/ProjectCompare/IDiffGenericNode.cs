// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IDiffGenericNode
    {
        IList<IDiffGenericNode> ChildNodes { get; }

        Icon Icon { get; }

        string GetString();

        bool EqualsFlat(IDiffGenericNode arg0);
    }
}
