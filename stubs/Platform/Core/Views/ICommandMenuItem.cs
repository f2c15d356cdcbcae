// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Views
{
    public interface ICommandMenuItem : IMenuItemBase
    {
        Guid CommandGuid { get; }
    }
}
