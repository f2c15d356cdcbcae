// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPopupInsertionPosition
    {
        ILocalizedString PopupName { get; }

        Guid CommandGuid { get; }

        Where Where { get; }
    }
}
