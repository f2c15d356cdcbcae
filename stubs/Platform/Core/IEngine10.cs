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

        /// <summary>Brackets the update of a project's language model while all is cleaned (the build commands' clean all).</summary>
        void BeginCleanAll();

        void EndCleanAll();

        /// <summary>Null when the current user may access the object that way, else the exception telling why not.</summary>
        Exception CheckObjectAccess(int nProjectHandle, Guid objectGuid, Objects.ObjectPermissionKind kind);
    }
}
