// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public interface IEngine3 : IEngine2
    {
        IResourceManager ResourceManager { get; }

        IProjects Projects { get; }

        ICommandManager CommandManager { get; }

        IOEMCustomization OEMCustomization { get; }

        IFrame Frame { get; }

        IEditorManager EditorManager { get; }

        IMessageService MessageService { get; }

        IProgressCallback StartLengthyOperation();

        void UpdateLanguageModel(object handle);

        void InvokeInPrimaryThread(object a, object[] arg1, bool arg2);
    }
}
