// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Controls.Collections
{
    public interface ITargetTaskInfo8 : ITargetTaskInfo7
    {
        IList<int> MultiCoreCores { get; }
    }
}
