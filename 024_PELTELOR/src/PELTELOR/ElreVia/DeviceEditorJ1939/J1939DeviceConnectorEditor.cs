/*
 * Connector editor for a J1939 device, made of a general ECU page and Tx and Rx signal pages.
 * Pages includes the Rx page only when the associated device counts as local. Reload binds the
 * pages to this editor once and then reloads each one. Save writes the pages only when the change
 * is committed.
 */
using System;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    class J1939DeviceConnectorEditor : J1939EditorBase
    {
        /// <summary>
        /// Set after the first Reload, so the pages are registered only once per editor instance.
        /// </summary>
        private bool _bInit;
        private ECUEditorPage _GeneralPage = new ECUEditorPage();
        private SignalEditorPage _TxSignalPage = new SignalEditorPage(true);
        private SignalEditorPage _RxSignalPage = new SignalEditorPage(false);

        public override IEditorPage[] Pages
        {
            get
            {
                var o = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                bool isLocalDevice = J1939Helper.IsLocalDevice(o);
				var connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);
				var localDeviceParameter = connector.HostParameterSet.GetParameter(J1939Constants.ECU_LOCALDEVICE);
                if (isLocalDevice)
                    return new IEditorPage[] { _GeneralPage, _TxSignalPage, _RxSignalPage };
                else
                    return new IEditorPage[] { _GeneralPage, _TxSignalPage };
            }
        }

        public override void Reload()
        {
            try
            {
                if (!_bInit)
                {
                    _GeneralPage.register(this);
                    // Unregisters when the page is disposed, which pairs each register call with
                    // one unregister.
                    _GeneralPage.Disposed += new EventHandler(delegate { _GeneralPage.unregister(); });
                    _RxSignalPage.SetEditor(this);
                    _TxSignalPage.SetEditor(this);
                    _bInit = true;
                }

                _GeneralPage.Reload();
                _TxSignalPage.Reload();
                _RxSignalPage.Reload();
            }
            catch (Exception e)
            {
                // Any failure during setup or reload is shown as an information message instead of
                // being thrown to the caller.
                APEnvironment.MessageService.Information(e.ToString(), MessageKeys.ExceptionMessage, null);
            }
        }

        public override void Save(bool bCommit)
        {
            if (bCommit)
            {
                if (_GeneralPage != null)
                {
                    _GeneralPage.Save(bCommit);
                }

                // Both signal pages share one creator, so a name handed out while saving Tx
                // signals is already taken when Rx signals are saved.
                UniqueVariableCreator UVC = new UniqueVariableCreator(J1939Helper.GetPLCDevice(ConnectorEditorFrame.GetAssociatedDeviceObject(false)));
                if (_TxSignalPage != null)
                {
                    _TxSignalPage.Save(bCommit, UVC);
                }
                if (_RxSignalPage != null)
                {
                    _RxSignalPage.Save(bCommit, UVC);
                }
            }
        }
    }
}
