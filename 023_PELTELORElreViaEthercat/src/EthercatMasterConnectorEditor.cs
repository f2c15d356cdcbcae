/*
 * Master connector editor that always shows the master page and adds a sync-unit page when the
 * connector's host parameters enable sync units. Reload rebuilds the pages and reads that flag, so
 * it must run before Pages or Save, which both use the master page.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Online;
using System.ComponentModel;
using PELTELOR.ElreVia.Core;

namespace  PELTELOR.ElreVia.Ethercat
{

    class EthercatMasterConnectorEditor : EthercatBaseEditor
    {
        private EthercatMasterEditorPage _masterPage;
        private EditorPages.EtherCATSyncUnit _syncUnitPage;
        private bool _bUseSyncUnits = false;

        /// <summary>
        /// The list reflects the last Reload: the master page always, and the sync-unit page only
        /// while the flag is set.
        /// </summary>
        public override IEditorPage[] Pages
        {
            get
            {
                List<IEditorPage> pages = new List<IEditorPage>();
                pages.Add(_masterPage as IEditorPage);
                if (_bUseSyncUnits)
                    pages.Add(_syncUnitPage as IEditorPage);
                IEditorPage[] result = new IEditorPage[pages.Count];

                pages.CopyTo(result);
                return result;
            }
        }

        public override void Reload()
        {
            try
            { 
                // Each Reload creates a fresh page and wires it to this editor's frame and
                // connector id before the page's own Reload runs.
                this._masterPage = new EthercatMasterEditorPage();
                this._masterPage.Editor = this;
                _masterPage.ConnectorEditorFrame = this.ConnectorEditorFrame;
                _masterPage.ConnectorId = this.ConnectorId;
                _masterPage.Reload();

                IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);
                if (connector != null)
                {
                    // The flag is reset only when the connector is found. A missing parameter
                    // leaves it false, and an unparsable value also gives false, because
                    // Boolean.TryParse writes false on failure.
                    _bUseSyncUnits = false;
                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_MASTER_ENABLESYNCUNITS))
                    {
                        Boolean.TryParse(connector.HostParameterSet.GetParameter((Int64)ETCConstants.ETC_MASTER_ENABLESYNCUNITS).Value, out _bUseSyncUnits);
                    }
                }
                if (_bUseSyncUnits)
                {
                    _syncUnitPage = new EditorPages.EtherCATSyncUnit();
                    this._syncUnitPage.Editor = this;
                    _syncUnitPage.ConnectorEditorFrame = this.ConnectorEditorFrame;
                    _syncUnitPage.ConnectorId = this.ConnectorId;
                    _syncUnitPage.Reload();
                }
            }
            catch (Exception e)
            {
                // Errors during reload are reported through the message service and not rethrown,
                // so the editor can be left with only some of its pages built.
                APEnvironment.MessageService.Error(e.ToString(), "ReloadException");
            }
                        
       }

        public override void Save(bool bCommit)
        {
            // Save tests the page field rather than the flag, so a sync-unit page created by an
            // earlier Reload is still saved.
            _masterPage.Save(bCommit);
            if (_syncUnitPage != null)
                _syncUnitPage.Save(bCommit);
        }
    }
}
