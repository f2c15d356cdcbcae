// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public interface IEngine10 : IEngine9
    {

        ICommandLineManager CommandLineManager { get; }

        string SettingsFolder { get; }

        bool LengthyOperationIsActive { get; }

        void EnterOptionProtectionMode();

        /// <summary>Null when the current user may access the object that way, else the exception telling why not.</summary>
        Exception CheckObjectAccess(int nProjectHandle, Guid objectGuid, Objects.ObjectPermissionKind kind);
    }
}
