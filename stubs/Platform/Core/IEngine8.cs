// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IEngine8 : PELTELOR.ElreVia.Core.IEngine7
    {
        PELTELOR.ElreVia.Core.IProjects Projects { get; }

        PELTELOR.ElreVia.Core.IResourceManager ResourceManager { get; }

        PELTELOR.ElreVia.Core.Views.IFrame Frame { get; }

        PELTELOR.ElreVia.Core.IMessageService MessageService { get; }

        object OEMCustomization { get; }

        PELTELOR.ElreVia.Core.ITemporaryFileService TemporaryFileService { get; }

        PELTELOR.ElreVia.Core.Commands.ICommandManager CommandManager { get; }

        event System.Action Exiting;

        PELTELOR.ElreVia.Core.IEditorManager EditorManager { get; }

        void UpdateLanguageModel(int nRootLibManProjectHandle, System.Guid rootLibManObjectGuid);

        void InvokeInPrimaryThread(object arg0, object[] arg1, bool arg2);

        PELTELOR.ElreVia.Core.IProgressCallback StartLengthyOperation();
    }
}
