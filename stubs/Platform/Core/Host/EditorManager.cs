// Stand-in for the platform's editor manager: the open editors of objects, those the parts add and
// those open in the frame; saving asks each editor to store its object.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Host
{
    public class EditorManager : IEditorManager
    {
        readonly List<IEditor> _editors = new List<IEditor>();

        /// <summary>The editors the parts added and those of the views open in the frame.</summary>
        public IEditor[] GetEditors()
        {
            Views.IFrame frame = SystemInstances.Engine.Frame;
            return _editors.Concat(frame == null ? new IEditor[0] : frame.GetEditorViews().Select(v => v.Editor)).Distinct().ToArray();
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
