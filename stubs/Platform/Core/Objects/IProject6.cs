// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IProject6 : IProject5
    {
        event Action<IProject> WriteProtectionModeChanged;

        ProjectWriteProtectionMode GetWriteProtectionMode();

        void MakeWriteable(ProjectWriteProtectionMode mode);

        void SetReadOnlyAttribute();
    }
}
