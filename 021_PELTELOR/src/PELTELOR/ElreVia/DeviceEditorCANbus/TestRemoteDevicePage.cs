/*
 * A "Test" editor page with two buttons: one writes fixed sample SDOs and the other writes one
 * sample sender PDO into the connector's device object. It also appends an implicit SDO whenever
 * the configuration manager raises implicit SDO generation. Setting ConnectorEditorFrame to a
 * frame creates a CANConfigurationManager and subscribes to its two events. Setting it to null
 * unsubscribes and drops the manager, which OnHandleDestroyed does. The button handlers need
 * ConnectorEditorFrame, ConnectorId and the manager set first, and each one fetches the device
 * object for modification and returns it through SetObject in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;

using PELTELOR.ElreVia.DeviceEditorCANbus.EditorPages;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public class TestRemoteDevicePage : EditorPages.CANEditorPageBase, IEditorPageAppearance3
    {
        private Button btAddSDO;
        private CANopenRemoteDeviceConnectorEditor _editor;
        private System.ComponentModel.IContainer components;
        private int _ConnectorId;
        private IConnectorEditorFrame _ParentFrame;
        private Button _btAddPDO;

        private CANConfigurationManager _configManager;


        /// <summary>
        /// defines whether the page must be visible or not
        /// </summary>
        private bool _bIsHidden = true;


        public TestRemoteDevicePage()
        {
            InitializeComponent();
        }

        #region IEditorPageAppearance3 Members

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            set
            {
                // The frame is stored before the checks below, so a null value first removes the
                // old subscriptions. A manager is created only when none exists, so setting a
                // second non-null frame does not subscribe twice.
                _ParentFrame = value;

                //handle event registration to configuration manager
                if (_ParentFrame == null && _configManager != null)
                {
                    // Removing with a newly built delegate works because delegates compare equal
                    // when they have the same target and method.
                    _configManager.ImplicitSDOGeneration -= 
                        new EventHandler<ImplicitSDOGenerationEventArgs>(Instance_ImplicitSDOGeneration);

                    _configManager.AutoPDOMappingGeneration -= new EventHandler<AutoPDOMappingGenerationEventArgs>(SystemInstance_AutoPDOMappingGeneration);
                    _configManager = null;
                }

                if (_ParentFrame != null && _configManager == null)
                {
                    _configManager = new CANConfigurationManager();

                    _configManager.ImplicitSDOGeneration += new EventHandler<ImplicitSDOGenerationEventArgs>(Instance_ImplicitSDOGeneration);
                    _configManager.AutoPDOMappingGeneration += new EventHandler<AutoPDOMappingGenerationEventArgs>(SystemInstance_AutoPDOMappingGeneration);

                }
            }
            get
            {
                return _ParentFrame;
            }
        }

        /// <summary>
        /// This handler is subscribed together with the implicit SDO handler but does nothing with
        /// the event.
        /// </summary>
        void SystemInstance_AutoPDOMappingGeneration(object sender, AutoPDOMappingGenerationEventArgs e)
        {
        }

        void Instance_ImplicitSDOGeneration(object sender, ImplicitSDOGenerationEventArgs e)
        {
            // The SDO manager is built for the event's meta object, not the page's connector. It
            // creates one IMPLICIT SDO at index 0x6002, subindex 1, of type Int with value "4".
            ISDOManager sdoMan = _configManager.CreateSDOManager(e.MetaObject);
            ISDO newWriteSDO = sdoMan.CreateSDO(0x6002u, 0x01, "Implicit Test SDO",
                PELTELOR.ElreVia.Core.LanguageModel.TypeClass.Int, "4", SDOType.IMPLICIT);

            //add the sdo behind the last implicit sdo
            int targetIndex = -1;
            // After the loop, targetIndex holds the position of the last IMPLICIT entry, or -1 if
            // there is none.
            foreach (ISDO currentSDO in e.SDOList)
            {
                if (currentSDO.Type == SDOType.IMPLICIT)
                {
                    targetIndex = e.SDOList.IndexOf(currentSDO);
                }

            }

            // The pre-increment places the new SDO directly after that entry. If implicit SDOs sit
            // at positions 0 and 2, it is inserted at 3; if there are none, -1 becomes 0 and it
            // goes to the front.
            e.SDOList.Insert(++targetIndex, newWriteSDO);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Clearing the frame here runs the unsubscribe path in the setter before the base
            // class finishes handle destruction.
            ConnectorEditorFrame = null;
            base.OnHandleDestroyed(e);
        }

        public int ConnectorId
        {
            get
            {
                return _ConnectorId;
            }
            set
            {
                _ConnectorId = value;
            }
        }

        #endregion

        #region IEditorPageAppearance2 Members

        public override Control Control
        {
            get { return this; }
        }

        public override Icon Icon
        {
            get { return null; }
        }

        public override string PageName
        {
            get { return "Test"; }
        }

        public CANopenRemoteDeviceConnectorEditor Editor
        {
            get
            {
                return _editor;
            }
            set
            {
                _editor = value;
            }
        }

        public void Reload()
        {

        }

        public void Save(bool bCommit)
        {
        }

        #endregion

        #region IVisibleEditor Members

        public string PageIdentifier
        {
            get
            {
                return "CANRemoteTestPage";
            }
        }

        #endregion

        #region IEditorPageAppearance3 Members

        public bool IsOnline
        {
            set 
            {
            }
        }

        public IList<Control> OnlineModeExcludeList
        {
            get
            {
                // A new empty list is returned on each read, so no control is excluded in online
                // mode.
                return new List<Control>();
            }
        }

        public bool HasOnlineMode 
        {
            get { return false; }
        }

        public bool IsHidden
        {
            // The page starts hidden because _bIsHidden is initialised to true.
            get { return _bIsHidden ; }
            set
            {
                _bIsHidden = value;
            }
        }

        #endregion

        private void btAddSDO_Click(object sender, EventArgs e)
        {
            IMetaObject scanableObject = ConnectorEditorFrame.GetConnector(ConnectorId, false).GetDeviceObject().MetaObject;
            IMetaObject sdoManContainer = null;
            try
            {
                // The returned object is handed back through SetObject in the finally block, so
                // the modification is ended even if loading, creating or saving throws.
                sdoManContainer = APEnvironment.ObjectMgr.GetObjectToModify(scanableObject.ProjectHandle, scanableObject.ObjectGuid);
                ISDOManager sdoMan = _configManager.CreateSDOManager(sdoManContainer);

                // The existing SDOs are loaded, the two new ones are appended, and the whole list
                // is saved. The first new SDO keeps the type CreateSDO gives it, while the second
                // is set to USER.
                IList<ISDO> lSDOs = sdoMan.LoadSDOs();

                var newReadSDO = sdoMan.CreateSDO(0x6001u, 0x02, "User TestSDO 1", 
                    PELTELOR.ElreVia.Core.LanguageModel.TypeClass.Byte, "3");
                lSDOs.Add(newReadSDO);

                //write SDO
                var newWriteSDO = sdoMan.CreateSDO(0x6002u, 0x01, "User TestSDO 2", PELTELOR.ElreVia.Core.LanguageModel.TypeClass.Byte, "1");
                newWriteSDO.Type = SDOType.USER;
                lSDOs.Add(newWriteSDO);

                sdoMan.SaveSDOs(lSDOs);

            }
            finally
            {
                if (sdoManContainer != null)
                    APEnvironment.ObjectMgr.SetObject(sdoManContainer, true, null);
            }
        }

        private void btAddPDO_Click(object sender, EventArgs e)
        {
            //get sdoManager of this configuration
            IMetaObject scanableObject = ConnectorEditorFrame.GetConnector(ConnectorId, false).GetDeviceObject().MetaObject;
            IMetaObject sdoManContainer = null;
            try
            {
                sdoManContainer = APEnvironment.ObjectMgr.GetObjectToModify(scanableObject.ProjectHandle, scanableObject.ObjectGuid);
                    IPDOManager pdoMan = _configManager.CreatePDOManager(sdoManContainer);
                // The loaded sender PDOs are cleared, so the list that gets saved holds only the
                // new PDO.
                IList<IPDO> lPDOs = pdoMan.LoadPDOs(PDOType.SENDER);
                lPDOs.Clear();

                IPDO toAddPDO = pdoMan.CreatePDO(PDOType.SENDER, 0);
                IPDOMapping toAddMapping = pdoMan.CreateMapping(0x3900, 0x01, 0x08);

                // If either the PDO or the mapping could not be created, SavePDOs is not called,
                // so the cleared list is never saved.
                if (toAddPDO != null && toAddMapping != null)
                {
                    toAddPDO.Mapping.Add(toAddMapping);

                    toAddPDO.EventTime = 10;
                    toAddPDO.TransmissionType = 0x0000;
                    toAddPDO.ProcessByCANopenManager = false;

                    lPDOs.Add(toAddPDO);

                    pdoMan.SavePDOs(PDOType.SENDER, lPDOs);
                }
            }
            finally
            {
                if (sdoManContainer != null)
                    APEnvironment.ObjectMgr.SetObject(sdoManContainer, true, null);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on an explicit Dispose, not when called from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

  
        /// <summary>
        /// Control positions and texts come from the resource file through ApplyResources. Each
        /// button's click handler is wired here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PELTELOR.ElreVia.DeviceEditorCANbus.TestRemoteDevicePage));
            this.btAddSDO = new System.Windows.Forms.Button();
            this._btAddPDO = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btAddSDO
            // 
            resources.ApplyResources(this.btAddSDO, "btAddSDO");
            this.btAddSDO.Name = "btAddSDO";
            this.btAddSDO.UseVisualStyleBackColor = true;
            this.btAddSDO.Click += new System.EventHandler(this.btAddSDO_Click);
            // 
            // _btAddPDO
            // 
            resources.ApplyResources(this._btAddPDO, "_btAddPDO");
            this._btAddPDO.Name = "_btAddPDO";
            this._btAddPDO.UseVisualStyleBackColor = true;
            this._btAddPDO.Click += new System.EventHandler(this.btAddPDO_Click);
            // 
            // TestRemoteDevicePage
            // 
            this.Controls.Add(this._btAddPDO);
            this.Controls.Add(this.btAddSDO);
            this.Name = "RemoteDeviceTestPage";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }

    }
}
