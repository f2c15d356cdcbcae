/*
 * Keeps a parameter view model in step with the device connector. Frame parameter changes reload
 * the model. The first model change after a load checks for a writable connector, and Save writes
 * the model back. Two flags guard the cycles: _bLoading keeps model events raised during a load
 * from counting as edits, and _bSaving keeps notifications caused by a save from triggering a
 * reload. AbstractViewModel supplies the model side and raises its change events through
 * NotifyPropertyChanged.
 */
using System;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Parameters
{
    public class UpdateHandler : IDisposable
    {
        IConnectorEditor _editor;
        IParameterDataModel _model;

        bool _bModelChanged;
        bool _bEditable;

        bool _bLoading;
        bool _bSaving;

        public IConnectorEditor Editor { get { return _editor; } }

        /// <summary>
        /// The model must not be null because its event is hooked unconditionally. A null editor
        /// leaves no frame subscription and makes GetConnector return null.
        /// </summary>
        public UpdateHandler(IConnectorEditor editor, IParameterDataModel model)
        {
            _editor = editor;
            _model = model;

            // The frame and model events are hooked up here; Dispose unhooks both.
            if (_editor != null)
                _editor.ConnectorEditorFrame.ParameterChanged += OnParameterChanged;
            _model.PropertyChanged += OnModelChanged;
        }

        public void OnParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            // Reloads for every change the model asks for, except changes arriving while SaveData
            // is writing.
            if (!_bSaving && _model.CheckReload(sender, e))
                LoadData();
        }

        void OnModelChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the first change after a load or save is handled; later ones return at once
            // until the flag is cleared.
            if (!_bModelChanged && !_bLoading)
            {
                _bModelChanged = true;
                _bEditable = GetConnector(true) != null;
                // Without a writable connector, the edit is undone by reloading from the read-only
                // connector.
                if (!_bEditable)
                    LoadData();
            }
        }

        void LoadData()
        {
            // Re-entrant calls during a load are dropped.
            if (!_bLoading)
            {
                _bLoading = true;
                try
                {
                    _model.LoadData(GetConnector(false));
                }
                finally
                {
                    // Cleared in finally, so a failed load does not leave the handler ignoring all
                    // later changes.
                    _bLoading = false;
                    _bModelChanged = false;
                }
            }
        }

        void SaveData(bool force)
        {
            // Nothing is written unless the model changed since the last load or save, or force is
            // set.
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
                connector = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, writable);
            return connector;
            
        }

        public void Dispose()
        {
            if (_editor != null)
                _editor.ConnectorEditorFrame.ParameterChanged -= OnParameterChanged;
            if (_model != null)
                _model.PropertyChanged -= OnModelChanged;
        }

        internal void Reload()
        {
            LoadData();
        }

        internal void Save(bool bCommit)
        {
            // Only a commit saves, and it forces the write even with no pending change; false does
            // nothing.
            if (bCommit)
                SaveData(true);
        }
    }


    public abstract class AbstractViewModel : System.ComponentModel.INotifyPropertyChanged, IParameterDataModel
    {
        bool _bEnableEvents = true;

        public bool EnableEvents
        {
            get { return _bEnableEvents; }
            set { _bEnableEvents = value; }
        }

        public abstract void LoadData(IConnector con);

        public abstract void SaveData(IConnector con);

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string info)
        {
            // With EnableEvents false no PropertyChanged is raised, so UpdateHandler does not
            // count the change as an edit.
            if (PropertyChanged != null && EnableEvents)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(info));
        }

        /// <summary>
        /// Is called when some changed a parameter. 
        /// When data model need reload, while this function must call LoadData
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns>return true when model nedd reload</returns>
        public virtual bool CheckReload(object sender, ParameterChangedEventArgs e)
        {
            return true;
        }
    }
}
