// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IEngine10 : PELTELOR.ElreVia.Core.IEngine9
    {
        PELTELOR.ElreVia.Core.IMessageService MessageService { get; }

        PELTELOR.ElreVia.Core.IProjects Projects { get; }

        PELTELOR.ElreVia.Core.IResourceManager ResourceManager { get; }

        PELTELOR.ElreVia.Core.Views.IFrame Frame { get; }

        PELTELOR.ElreVia.Core.IOEMCustomization OEMCustomization { get; }

        PELTELOR.ElreVia.Core.ICommandLineManager CommandLineManager { get; }

        PELTELOR.ElreVia.Core.Commands.ICommandManager CommandManager { get; }

        PELTELOR.ElreVia.Core.IEditorManager EditorManager { get; }

        event System.Action UIReady;

        event System.Action Exiting;

        object SettingsFolder { get; }

        bool LengthyOperationIsActive { get; }

        void EnterOptionProtectionMode();

        PELTELOR.ElreVia.Core.IProgressCallback StartLengthyOperation();
    }
}
