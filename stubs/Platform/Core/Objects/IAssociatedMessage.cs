// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IAssociatedMessage
    {
        Guid CategoryGuid { get; }

        IMessage Message { get; }
    }
}
