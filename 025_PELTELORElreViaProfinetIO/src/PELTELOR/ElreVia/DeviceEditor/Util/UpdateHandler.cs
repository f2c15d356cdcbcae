/*
 * Keeps an editor's parameter data model in step with its connector. Outside parameter changes
 * reload the model, while edits to the model only mark it dirty until Save writes them back. Two
 * flags stop the events from looping: _bSaving ignores frame events raised by its own save, and
 * _bLoading ignores model events raised while loading. Dispose detaches both handlers that the
 * constructor attaches.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia;

namespace PELTELOR.ElreVia.DeviceEditor.Util
{
    public class UpdateHandler : IDisposable
    {
        IConnectorEditor  _editor;
        IParameterDataModel _model;

        bool _bModelChanged;
        bool _bEditable;
        bool _bLoading;
        bool _bSaving;

        public  IConnectorEditor Editor
        {
            get { return _editor; }
        }

        public UpdateHandler(IConnectorEditor editor, IParameterDataModel model)
        {
            _editor = editor;
            _editor.ConnectorEditorFrame.ParameterChanged += OnParameterChanged;
            _model = model;
            _model.PropertyChanged += OnModelChanged;
        }

        public void OnParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            // treat only changes from outside
            if (!_bSaving)
            {
                // The model decides whether this change concerns it; only then is it reloaded
                // through a read-only connector.
                if (_model.CheckReload(sender, e))
                {
                    LoadData();
                }
            }
        }


        private void OnModelChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // just set the dirty flag - save when editor is closed/saved
            if (!_bModelChanged && !_bLoading)
            {
                _bModelChanged = true;

                // Only the first change after a load or save checks for a writable connector;
                // later changes are skipped while the dirty flag stays set.
                _bEditable = GetConnector(true) != null;

                // if it's not a writeable context: reset the change back to the original state
                if (!_bEditable)
                {
                    // Reloading also clears the dirty flag, so the next edit repeats this check.
                    LoadData();
                }
            }
        }

        private void LoadData()
        {
            if (!_bLoading)
            {
                _bLoading = true;
                
                try
                {
                    // The finally block clears both flags even if loading throws, so later events
                    // are not suppressed forever.
                    _model.LoadData(GetConnector(false));
                }
                finally
                {
                    _bLoading = false;
                    _bModelChanged = false;
                }
            }
        }

        private void SaveData(bool force)
        {
            // force, as passed by Save, writes even when no change was recorded.
            if (_bModelChanged || force)
            {
                _bSaving = true;
                
                try
                {
                    _model.SaveData(GetConnector(true));
                }
                finally
                {
                    _bSaving = false;
                    _bModelChanged = false;
                }
            }
        }

        public IConnector GetConnector(bool writable)
        {
            IConnector connector = null;
            if (_editor != null)
            {
                connector = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, writable);
            }
            return connector;
        }


        #region IDisposable Members
        /// <summary>
        /// Dispose ... unregister the parameter and model change handlers
        /// </summary>
        public void Dispose()
        {
            if (_editor != null)
            {
                _editor.ConnectorEditorFrame.ParameterChanged -= OnParameterChanged;               
            }
            if (_model != null)
            {
                _model.PropertyChanged -= OnModelChanged;
            }
        }
        #endregion

        internal void Reload()
        {
            LoadData();
        }

        internal void Save(bool bCommit)
        {
            if (bCommit)
            {
                // Without commit nothing is written, and the dirty flag stays as it was.
                SaveData(true);
            }
        }
    }
}
