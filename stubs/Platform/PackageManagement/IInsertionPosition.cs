// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IInsertionPosition : IPopupInsertionPosition
    {
        object PopupName { get; }

        Guid CommandGuid { get; }

        object Where { get; }
    }
}
