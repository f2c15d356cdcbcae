// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IInsertionPosition : IPopupInsertionPosition
    {
    }
}
