// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>The program units a task calls, in the order of the calls.</summary>
    public interface IPouObjectList : IList<IPouObject>
    {
    }
}
