/*
 * Base class for user-control pages of a Sercos III connector editor. Derived pages supply the
 * name, the identifier and OnReload, while this class holds the editor, the frame and the
 * connector id. Setting ConnectorEditorFrame moves the ParameterChanged subscription to the new
 * frame, and every change raised there calls Reload. Reload sets _bReloadActive around OnReload,
 * so changes raised while the page reloads don't start a nested reload.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// Common part of the plain editor pages of a Sercos III connector: the editor, the frame,
    /// the connector id; a parameter change in the frame reloads the page.
    /// </summary>
    public abstract class Sercos3EditorPage : UserControl, IEditorPage, IEditorPageAppearance
    {
        private IConnectorEditorFrame _ParentFrame;
        private int _ConnectorId;
        private Sercos3BaseEditor _editor;
        /// <summary>
        /// Protected so that derived pages can ignore control events raised while their own
        /// OnReload fills the controls.
        /// </summary>
        protected bool _bReloadActive;

        public Control Control
        {
            get { return this; }
        }

        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        public abstract string PageName { get; }

        public abstract string PageIdentifier { get; }

        public Sercos3BaseEditor Editor
        {
            get { return _editor; }
            set { _editor = value; }
        }

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _ParentFrame; }
            set
            {
                // Unsubscribing from the old frame first keeps a replaced frame from still
                // triggering reloads of this page.
                if (_ParentFrame != null)
                    _ParentFrame.ParameterChanged -= new ParameterChangedEventHandler(_ehParameterChanged);
                _ParentFrame = value;
                if (_ParentFrame != null)
                    _ParentFrame.ParameterChanged += new ParameterChangedEventHandler(_ehParameterChanged);
            }
        }

        public int ConnectorId
        {
            get { return _ConnectorId; }
            set { _ConnectorId = value; }
        }

        private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            if (!_bReloadActive)
                Reload();
        }

        public void Reload()
        {
            _bReloadActive = true;
            try
            {
                OnReload();
            }
            finally
            {
                // Cleared in finally so that an exception in OnReload doesn't leave later
                // parameter changes ignored.
                _bReloadActive = false;
            }
        }

        protected abstract void OnReload();

        /// <summary>
        /// Does nothing by default; pages that hold editable data override it.
        /// </summary>
        public virtual void Save(bool bCommit)
        {
        }
    }
}
