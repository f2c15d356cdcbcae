// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public interface IEngine10 : IEngine9
    {
        IMessageService MessageService { get; }

        IProjects Projects { get; }

        IResourceManager ResourceManager { get; }

        IFrame Frame { get; }

        IOEMCustomization OEMCustomization { get; }

        ICommandLineManager CommandLineManager { get; }

        ICommandManager CommandManager { get; }

        IEditorManager EditorManager { get; }

        event Action UIReady;

        event Action Exiting;

        object SettingsFolder { get; }

        bool LengthyOperationIsActive { get; }

        void EnterOptionProtectionMode();

        IProgressCallback StartLengthyOperation();
    }
}
