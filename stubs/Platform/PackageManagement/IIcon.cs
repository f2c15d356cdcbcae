// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IIcon
    {
        void Save(AuthFileStream fileStream);
        IntPtr Handle { get; }
    }
}
