// Stand-in for the platform's editor manager: the open editors of objects. The frame stand-in opens
// none, so the list holds what the parts add; saving asks each editor to store its object.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Host
{
    public class EditorManager : IEditorManager
    {
        readonly List<IEditor> _editors = new List<IEditor>();

        public IEditor[] GetEditors()
        {
            return _editors.ToArray();
        }

        public IEditor[] GetEditors(int projectHandle, Guid objectId)
        {
            return _editors.Where(e => e.ProjectHandle == projectHandle && e.ObjectGuid == objectId).ToArray();
        }

        public IEditor[] GetEditors(IMetaObject mo)
        {
            return GetEditors(mo.ProjectHandle, mo.ObjectGuid);
        }

        public void AddEditor(IEditor editor)
        {
            if (!_editors.Contains(editor))
                _editors.Add(editor);
        }

        public void CloseEditor(IEditor editor)
        {
            _editors.Remove(editor);
        }

        public void SaveEditor(IEditor editor, bool bWithoutValidation)
        {
            editor.Save(bWithoutValidation);
        }

        public void SaveAllEditors(bool bWithoutValidation)
        {
            foreach (IEditor editor in GetEditors())
                editor.Save(bWithoutValidation);
        }
    }
}
