/*
 * Hands out the linked-variable editor. Each factory creates one editor in its constructor and
 * returns that same instance for every guid. The SupportIndexPlaceholder setter only stores a flag
 * here; each CreatePropertyViewEditor call copies the current flag into the shared editor before
 * returning it.
 */
using System;
using System.Runtime.CompilerServices;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.GVLObject;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.LinkedVariable
{
    internal sealed class LinkedVariableTreeTableViewEditorFactory : IPropertyViewEditorFactory
    {
        private LinkedVariableTreeTableViewEditor _editor = null;
        /// <summary>
        /// Defaults to false. Because it is copied in on every request and the editor is shared, a
        /// change also affects references handed out before.
        /// </summary>
        private bool _bSupportIndexPlaceholder = false;
        internal LinkedVariableTreeTableViewEditorFactory(int nProjectHandle, Guid gdOwningObject, IInputAssistantCategory[] inputAssistantCategories)
        {
            _editor = new LinkedVariableTreeTableViewEditor(nProjectHandle, gdOwningObject, inputAssistantCategories);
        }

        #region IPropertyViewEditorFactory Members

        public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
        {
            _editor.SupportIndexPlaceholder = _bSupportIndexPlaceholder;
            return _editor;
        }
        internal bool SupportIndexPlaceholder
        {
            set
            {
                _bSupportIndexPlaceholder = value;
            }
        }
        #endregion IPropertyViewEditorFactory Members
    }
}
