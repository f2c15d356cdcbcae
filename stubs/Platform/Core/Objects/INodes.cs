// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface INodes
    {
        IEnumerable<IProjectModelNode> Select(Action<object> arg0);

        IEnumerable<IPSNode> Where(Action<object> arg0);
    }
}
