// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IEditorManager
    {
        IEditor[] GetEditors(int projectHandle, Guid objectId);
        IEditor[] GetEditors();

        void SaveEditor(IEditor editor, bool arg1);

        IEditor[] GetEditors(IMetaObject mo);

        void SaveAllEditors(bool arg0);
        void AddEditor(IEditor editor);

        void CloseEditor(IEditor editor);
    }
}
