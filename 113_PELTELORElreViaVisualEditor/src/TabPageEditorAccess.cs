/*
 * Three adapters expose different editors through ITabPageEditorAccess. A tab page can then ask
 * whether a standard command, identified by GUID, can run and then run it, without knowing which
 * editor it holds. Each adapter keeps one editor reference set in its constructor and forwards
 * both calls to it unchanged. The constructors reject null, so later calls use the stored
 * reference without checks.
 */
using System;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    class TabPageIViewEditorAccess : ITabPageEditorAccess
    {
        #region c'tor
        /// <summary>
        /// Throws ArgumentNullException for null, so the forwarding methods never see an unset
        /// view.
        /// </summary>
        public TabPageIViewEditorAccess(IView view)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }

            _view = view;
        }
        #endregion

        #region ITabPageEditorAccess Members

        public bool CanExecuteStandardCommand(Guid gd)
        {
            return _view.CanExecuteStandardCommand(gd);
        }

        /// <summary>
        /// Forwards without calling CanExecuteStandardCommand first; any such check is left to the
        /// view.
        /// </summary>
        public void ExecuteStandardCommand(Guid gd)
        {
            _view.ExecuteStandardCommand(gd);
        }

        #endregion

        #region private data
        IView _view;
        #endregion
    }

    /// <summary>
    /// Same forwarding pattern, wrapping a hotkeys configuration editor.
    /// </summary>
    class TabPageHotKeyEditorAccess : ITabPageEditorAccess
    {
        #region c'tor
        public TabPageHotKeyEditorAccess(IHotkeysConfigurationEditor editor)
        {
            if (editor == null)
            {
                throw new ArgumentNullException("_editor");
            }
            _editor = editor;
        }
        #endregion

        #region ITabPageEditorAccess Members

        public bool CanExecuteStandardCommand(Guid gd)
        {
            return _editor.CanExecuteStandardCommand(gd);
        }

        public void ExecuteStandardCommand(Guid gd)
        {
            _editor.ExecuteStandardCommand(gd);
        }

        #endregion

        #region private data
        IHotkeysConfigurationEditor _editor;
        #endregion
    }

    /// <summary>
    /// Same forwarding pattern, wrapping a visual element list editor.
    /// </summary>
    class TabPageVisualElemListEditorAccess : ITabPageEditorAccess
    {
        #region c'tor
        public TabPageVisualElemListEditorAccess(IVisualElemListEditor editor)
        {
            if (editor == null)
            {
                throw new ArgumentNullException("_editor");
            }
            _editor = editor;
        }
        #endregion

        #region ITabPageEditorAccess Members

        public bool CanExecuteStandardCommand(Guid gd)
        {
            return _editor.CanExecuteStandardCommand(gd);
        }

        public void ExecuteStandardCommand(Guid gd)
        {
            _editor.ExecuteStandardCommand(gd);
        }

        #endregion

        #region private data
        IVisualElemListEditor _editor;
        #endregion
    }
}
