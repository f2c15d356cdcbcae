// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public interface IRelocationList : IEnumerable<IRelocation>
    {
        void AddOffset(int nOffset);
    }
}
