// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IEngine
    {
        PELTELOR.ElreVia.Core.IProjects Projects { get; }

        PELTELOR.ElreVia.Core.IResourceManager ResourceManager { get; }

        PELTELOR.ElreVia.Core.Views.IFrame Frame { get; set; }

        PELTELOR.ElreVia.Core.IMessageService MessageService { get; }

        PELTELOR.ElreVia.Core.Commands.ICommandManager CommandManager { get; }

        PELTELOR.ElreVia.Core.IEditorManager EditorManager { get; }

        PELTELOR.ElreVia.Core.IFileReferenceManager FileReferenceManager { get; }

        event PELTELOR.ElreVia.Core.EngineStateHandler Initialized;

        event PELTELOR.ElreVia.Core.EngineStateHandler UIReady;

        void InvokeInPrimaryThread(object callback, object[] arg1, bool arg2);

        PELTELOR.ElreVia.Core.IProgressCallback StartLengthyOperation();

        void Shutdown();

        void Initialize();
        PELTELOR.ElreVia.Core.IOEMCustomization OEMCustomization { get; }

        event PELTELOR.ElreVia.Core.EngineStateHandler Exiting;

        void UpdateLanguageModel(int nRootLibManProjectHandle, System.Guid rootLibManObjectGuid);
    }
}
