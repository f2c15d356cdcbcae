// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public interface IEngine
    {
        IProjects Projects { get; }

        IResourceManager ResourceManager { get; }

        IFrame Frame { get; set; }

        IMessageService MessageService { get; }

        ICommandManager CommandManager { get; }

        IEditorManager EditorManager { get; }

        IFileReferenceManager FileReferenceManager { get; }

        event EngineStateHandler Initialized;

        event EngineStateHandler UIReady;

        void InvokeInPrimaryThread(object callback, object[] arg1, bool arg2);

        IProgressCallback StartLengthyOperation();

        void Shutdown();

        void Initialize();
        IOEMCustomization OEMCustomization { get; }

        event EngineStateHandler Exiting;

        void UpdateLanguageModel(int nRootLibManProjectHandle, Guid rootLibManObjectGuid);
    }
}
