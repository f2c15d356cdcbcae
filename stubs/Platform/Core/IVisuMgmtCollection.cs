// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisuMgmtCollection : IEnumerable<IVisuGroup>, IVisuGroupList
    {
        IVisuGroup[] GetAll();
    }
}
