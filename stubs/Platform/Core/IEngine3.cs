// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IEngine3 : PELTELOR.ElreVia.Core.IEngine2
    {
        PELTELOR.ElreVia.Core.IResourceManager ResourceManager { get; }

        PELTELOR.ElreVia.Core.IProjects Projects { get; }

        PELTELOR.ElreVia.Core.Commands.ICommandManager CommandManager { get; }

        PELTELOR.ElreVia.Core.IOEMCustomization OEMCustomization { get; }

        PELTELOR.ElreVia.Core.Views.IFrame Frame { get; }

        PELTELOR.ElreVia.Core.IEditorManager EditorManager { get; }

        PELTELOR.ElreVia.Core.IMessageService MessageService { get; }

        PELTELOR.ElreVia.Core.IProgressCallback StartLengthyOperation();

        void UpdateLanguageModel(object handle);

        void InvokeInPrimaryThread(object a, object[] arg1, bool arg2);
    }
}
