// Stand-in for the platform's device editor utilities (025 carries a copy): ties a parameter view
// model to its editor's connector. It loads the model again when a parameter changes outside,
// notes edits of the model, and saves them to the connector to modify on commit.
using System;
using System.ComponentModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor.Util
{
    public class UpdateHandler : IDisposable
    {
        private readonly IConnectorEditor _editor;
        private readonly IParameterDataModel _model;
        private bool _bModelChanged;
        private bool _bLoading;
        private bool _bSaving;

        public UpdateHandler(IConnectorEditor editor, IParameterDataModel model)
        {
            _editor = editor;
            _model = model;
            _editor.ConnectorEditorFrame.ParameterChanged += OnParameterChanged;
            _model.PropertyChanged += OnModelChanged;
        }

        public IConnectorEditor Editor
        {
            get { return _editor; }
        }

        public void OnParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            if (!_bSaving && _model.CheckReload(sender, e))
                Reload();
        }

        private void OnModelChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!_bLoading)
                _bModelChanged = true;
        }

        public IConnector GetConnector(bool writable)
        {
            return _editor == null ? null : _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, writable);
        }

        public void Reload()
        {
            if (_bLoading)
                return;
            _bLoading = true;
            try
            {
                _model.LoadData(GetConnector(false));
            }
            finally
            {
                _bLoading = false;
                _bModelChanged = false;
            }
        }

        /// <summary>
        /// On commit, the model's values go to the connector to modify.
        /// </summary>
        public void Save(bool bCommit)
        {
            if (!bCommit)
                return;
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

        public bool IsModified
        {
            get { return _bModelChanged; }
        }

        public void Dispose()
        {
            if (_editor != null && _editor.ConnectorEditorFrame != null)
                _editor.ConnectorEditorFrame.ParameterChanged -= OnParameterChanged;
            if (_model != null)
                _model.PropertyChanged -= OnModelChanged;
        }
    }
}
