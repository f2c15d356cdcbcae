// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualObjectIdentification
    {
        string LibraryDisplayName { get; set; }

        Guid ObjectGuid { get; set; }

        void Clear();
    }
}
