// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IModifiable : ITable
    {
    }
}
