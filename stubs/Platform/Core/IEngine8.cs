// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public interface IEngine8 : IEngine7
    {
        IProjects Projects { get; }

        IResourceManager ResourceManager { get; }

        IFrame Frame { get; }

        IMessageService MessageService { get; }

        object OEMCustomization { get; }

        ITemporaryFileService TemporaryFileService { get; }

        ICommandManager CommandManager { get; }

        event Action Exiting;

        IEditorManager EditorManager { get; }

        void UpdateLanguageModel(int nRootLibManProjectHandle, Guid rootLibManObjectGuid);

        void InvokeInPrimaryThread(object arg0, object[] arg1, bool arg2);

        IProgressCallback StartLengthyOperation();
    }
}
