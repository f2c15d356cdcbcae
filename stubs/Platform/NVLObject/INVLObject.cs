// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NVLObject
{
    public interface INVLObject : IObject
    {
        Guid SenderGVLGuid { get; set; }

        string TaskName { get; set; }
    }
}
