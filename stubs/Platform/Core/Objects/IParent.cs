// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IParent
    {
        Guid ObjectGuid { get; }

        int ChildCount { get; }

        int GetIndex(ITreeTableNode node);
    }
}
