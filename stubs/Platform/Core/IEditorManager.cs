// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IEditorManager
    {
        PELTELOR.ElreVia.Core.Objects.IEditor[] GetEditors(int projectHandle, System.Guid objectId);
        PELTELOR.ElreVia.Core.Objects.IEditor[] GetEditors();

        void SaveEditor(PELTELOR.ElreVia.Core.Objects.IEditor editor, bool arg1);

        PELTELOR.ElreVia.Core.Objects.IEditor[] GetEditors(PELTELOR.ElreVia.Core.Objects.IMetaObject mo);

        void SaveAllEditors(bool arg0);
        void AddEditor(PELTELOR.ElreVia.Core.Objects.IEditor editor);

        void CloseEditor(PELTELOR.ElreVia.Core.Objects.IEditor editor);
    }
}
