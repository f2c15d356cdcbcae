/*
 * Shows a WinForms editor page for the online state of one EtherCAT slave. It watches the slave's
 * actual and requested state variables in the running application and renders them as text.
 * Buttons request state changes, move firmware files over FoE, and read or write the slave EEPROM
 * through APEnvironment.EthercatService, with a shared progress bar. Parameter changes only set a
 * flag, and the page reloads on its next Paint. Reload finds the watch instance prefix, enables
 * groups from the application's RUN state, and fills the services object with the master GUID and
 * slave address; online-manager events re-run parts of this.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using System.IO;

namespace PELTELOR.ElreVia.Ethercat
{
    #region OnlineHelp
    [AssociatedOnlineHelpTopicAttribute("core_EtherCAT_Configuration_Editor.chm::/_ecat_edt_slave_online.htm")]
    [AssociatedOnlineHelpTopicAttribute("core_EtherCAT_Configuration_Editor.chm::/Ethercat_Online.htm")]
    #endregion
    public class EtherCATOnlinePage : UserControl, IEditorPage, IEditorPageAppearance2, IEditorPageAppearance
    {
        /// <summary>
        /// Frame that supplies the device object and connectors; its ParameterChanged event marks
        /// the page for reload.
        /// </summary>
        IConnectorEditorFrame _ParentFrame;
        int _ConnectorId;
        EthercatSlaveConnectorEditor _editor;

        /// <summary>
        /// Receives the progress bar, master GUID and slave address in Reload, and is closed when
        /// the window handle is destroyed.
        /// </summary>
        ETCServices services = new ETCServices();

        /// <summary>
        /// Set by _ehParameterChanged and consumed by the Paint handler, so a burst of parameter
        /// changes causes at most one Reload per paint.
        /// </summary>
        bool _bReload = false;
        /// <summary>
        /// Switches progressTimerCallback between stepping mode (EEPROM transfers) and percentage
        /// mode (FoE transfers); each EEPROM handler sets it before the service call and clears it
        /// afterwards.
        /// </summary>
        bool _bIsEEpromUpDownload = false;

        /// <summary>
        /// Variable suffixes indexed in step with _ovr; slot 0 is empty and every loop starts at 1,
        /// so only indices 1 and 2 become watches.
        /// </summary>
        string[] _varname = new string[] { "", "m_wSlaveStateAct", "m_wSlaveStateRequest" };
        /// <summary>
        /// One watch per _varname index, created lazily and reused across PrepareWatchParameter
        /// calls; entries are released in CreateWatchParameter and OnHandleDestroyed.
        /// </summary>
        IOnlineVarRef[] _ovr;
        int _numVars;
        
        /// <summary>
        /// Builds the instance-path prefix for the watched variables and recreates the watches for
        /// indices 1 and 2; runs from Reload and on every operating-state change.
        /// </summary>
        public void PrepareWatchParameter()
        {
            string stFBName = string.Empty;
            _numVars = _varname.Length;
            // Allocated only once, so later calls replace individual entries instead of the whole
            // array.
            if (_ovr == null)
            {
                _ovr = new IOnlineVarRef[_numVars];
            }

            IDeviceObject deviceObject = this.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            if (deviceObject != null)
            {
                // get instance name from library
                #region CCOS/INST borrow
                foreach (IConnector2 connector in deviceObject.Connectors)
                {
                    foreach (IRequiredLib requiredLib in connector.DriverInfo.RequiredLibs)
                    {
                        foreach (IFbInstance fbInst in requiredLib.FbInstances)
                        {
                            // Matching is case-insensitive on the FB name prefix, so "EtcSlave_X"
                            // and "ETCSLAVE" both qualify.
                            if (fbInst.FbName.ToLowerInvariant().StartsWith("etcslave"))
                            {
                                stFBName = fbInst.Instance.Variable + ".";
                            }
                        }
                    }
                }
                #endregion
                // ..or device name as fallback
                if (string.IsNullOrEmpty(stFBName))
                {
                    // With no matching instance the device name is used, e.g. a device named
                    // "Drive1" gives the prefix "Drive1.".
                    stFBName = deviceObject.MetaObject.Name + ".";
                }

            }
            // Stays empty only when there is no associated device object, and then no watch is
            // created.
            if (stFBName != string.Empty)
            {
                for (int i = 1; i < _numVars; i++)
                {
                    CreateWatchParameter(stFBName, i);                 
                }
            }
        }

        /// <summary>
        /// Creates a watch for stFBName plus _varname[nIndex] in the IO application of the editor's
        /// host device, replacing any earlier watch in that slot.
        /// </summary>
        private void CreateWatchParameter(string stFBName, int nIndex)
        {
            Guid guidApp = Guid.Empty;
            IMetaObject host = _editor.GetHost();
            if (host != null)
            {
                IDeviceObject2 deviceObj = host.Object as IDeviceObject2;
                if (deviceObj != null)
                {
                    // The IO application GUID comes from the host's driver info; if the host is
                    // missing or not an IDeviceObject2, the GUID stays empty and nothing is
                    // watched.
                    guidApp = (deviceObj.DriverInfo as IDriverInfo2).IoApplication;
                }
            }

            if (guidApp != Guid.Empty)
            {
                
                // The old watch is unsubscribed and released first so a repeated call does not
                // leave a second Changed handler or a leaked watch.
                if (_ovr[nIndex] != null)
                {
                    _ovr[nIndex].Changed -= new OnlineVarRefEventHandler(OnOvrChanged);
                    _ovr[nIndex].Release();
                    _ovr[nIndex] = null;
                }
                IVarRef varRef = null;
                try
                {
                    // Variable references are resolved only while the application has a compile
                    // context; otherwise the slot stays null.
                    if (APEnvironment.LanguageModelMgr.GetCompileContext(guidApp) != null)
                    {
                        varRef = APEnvironment.LanguageModelMgr.GetVarReference(guidApp, stFBName + this._varname[nIndex]);
                        _ovr[nIndex] = APEnvironment.OnlineMgr.CreateWatch(varRef);
                        _ovr[nIndex].Changed += new OnlineVarRefEventHandler(OnOvrChanged);
                        // Called directly so the text box shows the current value at once instead
                        // of waiting for the first change.
                        OnOvrChanged(_ovr[nIndex]);
                    }
                }
                catch
                {
                    // Any failure in resolving or watching leaves the slot cleaned up and null, so
                    // later calls and OnHandleDestroyed see a consistent array.
                    if (_ovr[nIndex] != null)
                    {
                        _ovr[nIndex].Changed -= new OnlineVarRefEventHandler(OnOvrChanged);
                        _ovr[nIndex].Release();
                        _ovr[nIndex] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Converts a watched state word into a localized state name and writes it to the text box
        /// that belongs to the watch's index.
        /// </summary>
        private void OnOvrChanged(IOnlineVarRef varRef)
        {
            for (int index = 1; index < this._numVars; index++)
            {
                if (varRef == this._ovr[index])
                {
                    String text = String.Empty;
                    if (varRef.State != VarRefState.OK)
                    {
                        // A watch that is not OK shows its state name in angle brackets, for
                        // example "< " followed by the enum text and " >".
                        text = "< " + Convert.ToString(varRef.State) + " >";
                    }
                    else
                    {
                        int iRet = 0;
                        // Only a UInt16 value is decoded; for any other type iRet stays 0 and the
                        // switch below is evaluated with 0.
                        if (varRef.Value.GetType() == typeof(UInt16))
                        {
                            iRet = (UInt16)varRef.Value;
                        }
                        // Only the low four bits select the state, e.g. a value of 0x0014 gives
                        // 0x0004; higher bits are ignored.
                        iRet &= 0x000f;
                        switch (iRet)
                        {
                            case EtcHardware.ETC_SLAVESTATE_INIT:
                                text = Strings.OperationMode_Init;
                                break;
                            case EtcHardware.ETC_SLAVESTATE_PREOP:
                                text = Strings.OperationMode_Preoperational;
                                break;
                            case EtcHardware.ETC_SLAVESTATE_BOOTSTRAP:
                                text = Strings.OperationMode_BootStrap;
                                // Reporting bootstrap disables the EEPROM group, matching what the
                                // Bootstrap button does when clicked.
                                this._grpEeprom.Enabled = false;
                                break;
                            case EtcHardware.ETC_SLAVESTATE_SAVEOP:
                                text = Strings.OperationMode_SafeOperational;
                                break;
                            case EtcHardware.ETC_SLAVESTATE_OP:
                                text = Strings.OperationMode_Operational;
                                break;
                            default:
                                // An unknown state code clears the text box.
                                text = String.Empty;
                                break;
                        }
                    }
                    // Index 1 is the actual-state variable and index 2 the requested-state
                    // variable, following _varname.
                    switch (index)
                    {
                        case 1:
                            this._tbCurrentState.Text = text;
                            break;
                        case 2:
                            this._tbRequestedState.Text = text;
                            break;
                    }
                }
            }

        }

        private System.ComponentModel.IContainer components;

        public EtherCATOnlinePage()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        #region IEditorPage Members

        public Control Control
        {
            get { return this; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public string PageName
        {
            get { return Strings.EtherCATOnlinePageName; }
        }

        public string PageIdentifier
        {
            get { return "EthercatOnlinePage"; }
        }

        internal EthercatSlaveConnectorEditor Editor
        {
            get { return _editor; }
            set { _editor = value; }
        }

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _ParentFrame; }
            set
            {
                // Setting null unsubscribes from the frame and clears _ParentFrame.
                if (value == null)
                {
                    if (_ParentFrame != null)
                        _ParentFrame.ParameterChanged -= new ParameterChangedEventHandler(_ehParameterChanged);
                    _ParentFrame = null;
                }
                else
                {
                    _ParentFrame = value;
                    _ParentFrame.ParameterChanged += new ParameterChangedEventHandler(_ehParameterChanged);
                }
            }
        }

        public int ConnectorId
        {
            get { return _ConnectorId; }
            set { _ConnectorId = value; }
        }

        /// <summary>
        /// Defers the work: the page reloads on its next Paint instead of once for every parameter
        /// change.
        /// </summary>
        void _ehParameterChanged(object sender, PELTELOR.ElreVia.DeviceObject.ParameterChangedEventArgs e)
        {
            this._bReload = true;
        }

        /// <summary>
        /// Refreshes watches, group enabling and the services settings from the current master and
        /// slave configuration.
        /// </summary>
        public void Reload()
        {
            try
            {
                // Watch setup failures are discarded so the rest of the reload still runs.
                this.PrepareWatchParameter();
            }
            catch
            {
                ;
            }

            this.EnableGroups();

            // The services object reports progress to this page's bar.
            this.services.ProgressBar = this._progress;

            if (_editor.GetConnectorMaster() != null)
            {
                IMetaObject metaObject = _editor.GetConnectorMaster().GetDeviceObject().MetaObject;
                if (metaObject != null)
                {
                    this.services.MasterGuid = metaObject.ObjectGuid;
                }

                bool bIsAutoconfig = false;
                // Only when the master has the autoconfig parameter is a slave address determined
                // at all.
                if (_editor.GetConnectorMaster().HostParameterSet.Contains(ETCConstants.ETC_AUTOCONFIG))
                {
                    IParameter para = _editor.GetConnectorMaster().HostParameterSet.GetParameter(ETCConstants.ETC_AUTOCONFIG);
                    if (!string.IsNullOrEmpty(para.Value))
                    {
                        int value = 1;
                        // TryParse writes 0 to value on failure, so an unparsable entry reads as
                        // autoconfig off; e.g. "3" has bit 0 set and reads as on, "2" as off.
                        int.TryParse(para.Value, out value);
                        bIsAutoconfig = ((value & 0x00000001) == 0) ? false : true;
                    }

                    if (bIsAutoconfig)
                    {
                        IMetaObject metaObj = this.ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject;
                        if (metaObj != null)
                        {
                            // In autoconfig mode the address is calculated from the slave object's
                            // GUID and project, offset by 1001 and cast to ushort; e.g. a
                            // calculated 4 gives 1005.
                            this.services.SlaveAddress = (ushort)(ETCHelper.CalculateAutoAddress(metaObj.ObjectGuid, metaObj.ProjectHandle) + 1001);
                        }
                    }
                    else
                    {
                        // Without autoconfig the configured station address parameter of this
                        // page's connector is used.
                        IConnector slave = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, false);
                        if (slave.HostParameterSet.Contains(ETCConstants.ETC_PHYSADRPARAADR))
                        {
                            string stAddress = slave.HostParameterSet.GetParameter(ETCConstants.ETC_PHYSADRPARAADR).Value;
                            if (!string.IsNullOrEmpty(stAddress))
                            {
                                ushort StationAddress = 0;
                                // An unparsable address leaves StationAddress at 0, and that 0 is
                                // still written to services.
                                ushort.TryParse(stAddress, out StationAddress);
                                this.services.SlaveAddress = StationAddress;
                            }
                        }
                    }

                }

            }
        }

        public void Save(bool bCommit)
        {
        }

        /// <summary>
        /// Enables the state-machine and EEPROM groups only while the editor's online application
        /// is known and in RUN state; any exception on the way leaves them disabled.
        /// </summary>
        private void EnableGroups()
        {
            bool bEnable = false;
            Guid appGuid = Guid.Empty;
            try
            {
                if (this._editor != null)
                {
                    appGuid = this._editor.OnlineState.OnlineApplication;
                }
                if (appGuid != Guid.Empty && APEnvironment.OnlineMgr.GetApplication(appGuid).ApplicationState == ApplicationState.RUN)
                {
                    bEnable = true;
                }
            }
            catch
            {
                ;
            }
            this._grpEeprom.Enabled = bEnable;
            if (this._editor != null && this._editor.XmlHelper != null)
            {
                // The FoE group also needs FoE support from the XML helper; the non-short-circuit
                // & evaluates HasFoE even when bEnable is false.
                this._grpFoE.Enabled = (this._editor.XmlHelper.HasFoE() & bEnable);
                // The XML-based EEPROM write button depends only on ConfigData being non-empty,
                // not on the RUN state.
                this._btWriteEEpromXML.Enabled = (this._editor.XmlHelper.ConfigData.Length != 0);
            }
            this._grpStateMachine.Enabled = bEnable;
        }

        /// <summary>
        /// Toggles the transfer buttons: false disables them, resets the bar to 0 and shows it, and
        /// true enables them and hides it again.
        /// </summary>
        private void OnOffButtons(bool bOn)
        {
            if (bOn == false)
            {
                this._progress.Value = 0;
            }

            this._progress.Visible = !bOn;
            this._btDownload.Enabled = bOn;
            this._btUpload.Enabled = bOn;
            this._btWriteEeprom.Enabled = bOn;
            this._btReadEeprom.Enabled = bOn;
            this._btWriteEEpromXML.Enabled = bOn;
        }

        /// <summary>
        /// Requests a state change on the associated device; failures are discarded, and the new
        /// state appears only through the watched variables.
        /// </summary>
        private void SetOpMode(EtcOpModes opMode)
        {
            IDeviceObject device = this.ConnectorEditorFrame.GetAssociatedDeviceObject(false);

            try
            {
                APEnvironment.EthercatService.SetOpMode(null, device, opMode);
            }
            catch
            {
                ;
            }
        }

        /// <summary>
        /// The state buttons re-enable the EEPROM group, except Bootstrap, which disables it before
        /// the request.
        /// </summary>
        private void _btInit_Click(object sender, EventArgs e)
        {
            this._grpEeprom.Enabled = true;
            SetOpMode(EtcOpModes.INIT);
        }

        private void _btBootstrap_Click(object sender, EventArgs e)
        {
            this._grpEeprom.Enabled = false;
            SetOpMode(EtcOpModes.BOOTSTRAP);
        }

        private void _btSaveOp_Click(object sender, EventArgs e)
        {
            this._grpEeprom.Enabled = true;
            SetOpMode(EtcOpModes.SAVEOP);
        }

        private void _btPreOp_Click(object sender, EventArgs e)
        {
            this._grpEeprom.Enabled = true;
            SetOpMode(EtcOpModes.PREOP);
        }

        private void _btOp_Click(object sender, EventArgs e)
        {
            this._grpEeprom.Enabled = true;
            SetOpMode(EtcOpModes.OP);
        }

        /// <summary>
        /// FoE firmware download: the user picks a file, confirms name and password in
        /// FileUpDownloadForm, and the whole file is sent to the slave.
        /// </summary>
        private void _btDownload_Click(object sender, EventArgs e)
        {
            this.openFileDialog1.Filter = Strings.EtherCATFirmwareFiles_Filter;
            this.openFileDialog1.DefaultExt = "*.efw";
            if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                FileUpDownloadForm form = new FileUpDownloadForm();
                // The file name suggested to the form is the chosen file's name without its
                // extension, e.g. "fw_v2" for "C:\x\fw_v2.efw".
                form.FileName = Path.GetFileNameWithoutExtension(this.openFileDialog1.FileName);

                if (form.ShowDialog() == DialogResult.OK)
                {
                    Stream outPutStream;
                    // When the file does not exist or cannot be opened, the click ends silently.
                    if (AuthFile.Exists(this.openFileDialog1.FileName))
                    {
                        outPutStream = AuthFile.Open(this.openFileDialog1.FileName, FileMode.Open);
                        if (outPutStream != null)
                        {
                            try
                            {
                                // The whole file is read into one buffer and the stream closed
                                // before the transfer starts.
                                byte[] buffer = new byte[outPutStream.Length];
                                outPutStream.Read(buffer, 0, (int)outPutStream.Length);
                                outPutStream.Close();

                                this.OnOffButtons(false);
                                // In percentage mode the bar runs from 0 to 1024, and
                                // progressTimerCallback scales the reported percentage onto that
                                // range.
                                this._progress.Maximum = 1024;
                                string strError;
                                IDeviceObject device = this.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                                APEnvironment.EthercatService.FoEDownload(null, device, form.Password, form.FileName, buffer, out strError,new EtherCATProgressCallback(this.progressTimerCallback));
                                // Errors reported by the service go to the message storage as
                                // EtherCAT error messages rather than being thrown.
                                if (!string.IsNullOrEmpty(strError))
                                {
                                    EtherCATMessage message = new EtherCATMessage(strError, PELTELOR.ElreVia.Core.Messages.Severity.Error, Guid.Empty, 0);
                                    APEnvironment.MessageStorage.AddMessage(EtherCATMessageCategory.Instance, message);
                                }
                                this.OnOffButtons(true);
                            }
                            catch (Exception ex)
                            {
                                // Any exception re-enables the buttons and is reported the same
                                // way as a service error.
                                this.OnOffButtons(true);
                                EtherCATMessage message = new EtherCATMessage(ex.Message, PELTELOR.ElreVia.Core.Messages.Severity.Error, Guid.Empty, 0);
                                APEnvironment.MessageStorage.AddMessage(EtherCATMessageCategory.Instance, message);
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// FoE firmware upload: the data read from the slave is written to the chosen file.
        /// </summary>
        private void _btUpload_Click(object sender, EventArgs e)
        {
            this.saveFileDialog1.Filter = Strings.EtherCATFirmwareFiles_Filter;
            this.saveFileDialog1.DefaultExt = "*.efw";
            if (this.saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                FileUpDownloadForm form = new FileUpDownloadForm();
                form.FileName = Path.GetFileNameWithoutExtension(this.saveFileDialog1.FileName);

                if (form.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        this.OnOffButtons(false);
                        this._progress.Maximum = 1024;
                        string strError;
                        byte[] data;
                        IDeviceObject device = this.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                        bool bret = APEnvironment.EthercatService.FoEUpload(null, device, form.Password, form.FileName, out data, out strError, new EtherCATProgressCallback(this.progressTimerCallback));
                        // The file is written only when the service reports success; write
                        // failures are discarded.
                        if (bret)
                        {
                            try
                            {
                                Stream outPutStream = AuthFile.Create(this.saveFileDialog1.FileName);
                                outPutStream.Write(data, 0, data.Length);
                                outPutStream.Close();
                            }
                            catch
                            {
                                ;
                            }
                        }

                        // The service error text is reported whether or not the upload returned
                        // true.
                        if (!string.IsNullOrEmpty(strError))
                        {
                            EtherCATMessage message = new EtherCATMessage(strError, PELTELOR.ElreVia.Core.Messages.Severity.Error, Guid.Empty, 0);
                            APEnvironment.MessageStorage.AddMessage(EtherCATMessageCategory.Instance, message);
                        }

                        this.OnOffButtons(true);
                    }
                    catch
                    {
                        ;
                    }

                }
            }
        }

        /// <summary>
        /// Writes a binary EEPROM image chosen by the user to the slave, with the progress bar in
        /// stepping mode.
        /// </summary>
        private void _btWriteEeprom_Click(object sender, EventArgs e)
        {
            this.openFileDialog1.Filter = Strings.EtherCATTerminalConfiguration_Filter;
            this.openFileDialog1.DefaultExt = "*.bin";
            if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                Stream outPutStream;
                if (AuthFile.Exists(this.openFileDialog1.FileName))
                {
                    outPutStream = AuthFile.Open(this.openFileDialog1.FileName, FileMode.Open);
                    if (outPutStream != null)
                    {
                        try
                        {
                            byte[] buffer = new byte[outPutStream.Length];
                            outPutStream.Read(buffer, 0, (int)outPutStream.Length);
                            outPutStream.Close();
                            this.OnOffButtons(false);
                            // In stepping mode the bar counts callbacks up to 1536 and then wraps.
                            this._progress.Maximum = 1536;
                            this._bIsEEpromUpDownload = true;

                            string strError;
                            IDeviceObject device = this.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                            APEnvironment.EthercatService.EEpromDownload(null, device, buffer, out strError, new EtherCATProgressCallback(this.progressTimerCallback));

                            if (!string.IsNullOrEmpty(strError))
                            {
                                EtherCATMessage message = new EtherCATMessage(strError, PELTELOR.ElreVia.Core.Messages.Severity.Error, Guid.Empty, 0);
                                APEnvironment.MessageStorage.AddMessage(EtherCATMessageCategory.Instance, message);
                            }

                            // The flag is cleared on both the success and the exception path so
                            // later FoE transfers use percentage mode again.
                            this._bIsEEpromUpDownload = false;
                            this.OnOffButtons(true);
                        }
                        catch
                        {
                            this._bIsEEpromUpDownload = false;
                            this.OnOffButtons(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves the progress bar for transfer callbacks; it is called by the EthercatService
        /// methods during a transfer.
        /// </summary>
        private void progressTimerCallback(uint uiPercentage)
        {
            if (this._bIsEEpromUpDownload)
            {
                // In EEPROM mode the percentage is ignored: each callback adds 1 and the bar wraps
                // to Minimum on reaching Maximum, e.g. at 512 of 512 it goes back to 0.
                if (this._progress.Value < this._progress.Maximum)
                {
                    this._progress.Value += 1;
                }
                else
                {
                    this._progress.Value = this._progress.Minimum;
                }

            }
            else
            {
                // In FoE mode a percentage of 0 is skipped; otherwise, e.g. 50 percent with
                // Maximum 1024 gives 1024*50/100 = 512.
                if (uiPercentage > 0)
                {
                    int currPos = this._progress.Maximum * (int)uiPercentage / 100;
                    this._progress.Value = currPos;
                }
            }
        }

        /// <summary>
        /// Reads the slave EEPROM and saves it to a user-chosen file.
        /// </summary>
        private void _btReadEeprom_Click(object sender, EventArgs e)
        {
            IDeviceObject device = this.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            // The device name becomes the default file name only when the dialog has no name yet,
            // so a name chosen earlier is kept.
            if (device.MetaObject != null && this.saveFileDialog1.FileName == string.Empty)
            {
                this.saveFileDialog1.FileName = device.MetaObject.Name;
            }
            this.saveFileDialog1.Filter = Strings.EtherCATTerminalConfiguration_Filter;
            this.saveFileDialog1.DefaultExt = "*.bin";

            if (this.saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    uint size;
                    if (this._editor != null)
                    {
                        // The number of bytes to read comes from the XML helper's EEPROM size, or
                        // 0x0800 (2048) when there is no editor.
                        size = this._editor.XmlHelper.EEpromSize;
                    }
                    else
                    {
                        size = 0x0800;
                    }

                    this.OnOffButtons(false);
                    this._progress.Maximum = 512;
                    this._bIsEEpromUpDownload = true;
                    byte[] data;
                    string strError;
                    bool bret = APEnvironment.EthercatService.EEpromUpload(null, device, size, out data, out strError, new EtherCATProgressCallback(this.progressTimerCallback));
                    // As with the FoE upload, the file is written only on success and write
                    // failures are discarded.
                    if (bret)
                    {
                        try
                        {
                            Stream outPutStream = AuthFile.Create(this.saveFileDialog1.FileName);
                            outPutStream.Write(data, 0, data.Length);
                            outPutStream.Close();
                        }
                        catch
                        {
                            ;
                        }
                    }

                    if (!string.IsNullOrEmpty(strError))
                    {
                        EtherCATMessage message = new EtherCATMessage(strError, PELTELOR.ElreVia.Core.Messages.Severity.Error, Guid.Empty, 0);
                        APEnvironment.MessageStorage.AddMessage(EtherCATMessageCategory.Instance, message);
                    }

                    this._bIsEEpromUpDownload = false;
                    this.OnOffButtons(true);
                }
                catch
                {
                    ;
                }
            }
        }

        /// <summary>
        /// Online-manager subscriptions are made when the handle is created and removed in
        /// OnHandleDestroyed, so they last only as long as the window.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            APEnvironment.OnlineMgr.ApplicationStateChanged += new ApplicationStateChangedEventHandler(OnApplicationStateChanged);
            APEnvironment.OnlineMgr.OperatingStateChanged += new OperatingStateChangedEventHandler(OnOperatingChange);
            APEnvironment.OnlineMgr.AfterApplicationLogin += new AfterApplicationLoginEventHandler(OnlineMgr_AfterApplicationLogin);
            APEnvironment.OnlineMgr.AfterApplicationLogout += new AfterApplicationLogoutEventHandler(OnlineMgr_AfterApplicationLogout);
            base.OnHandleCreated(e);
        }

        /// <summary>
        /// Closes the services object, removes the four online-manager subscriptions and releases
        /// every watch.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);

            this.services.CloseService();

            APEnvironment.OnlineMgr.ApplicationStateChanged -= new ApplicationStateChangedEventHandler(OnApplicationStateChanged);
            APEnvironment.OnlineMgr.OperatingStateChanged -= new OperatingStateChangedEventHandler(OnOperatingChange);
            APEnvironment.OnlineMgr.AfterApplicationLogin -= new AfterApplicationLoginEventHandler(OnlineMgr_AfterApplicationLogin);
            APEnvironment.OnlineMgr.AfterApplicationLogout -= new AfterApplicationLogoutEventHandler(OnlineMgr_AfterApplicationLogout);
            if (_ovr != null)
            {
                for (int i = 0; i < _ovr.Length; i++)
                {
                    if (_ovr[i] != null)
                    {
                        _ovr[i].Changed -= new OnlineVarRefEventHandler(OnOvrChanged);
                        _ovr[i].Release();
                        _ovr[i] = null;
                    }
                }
            }
        }

        /// <summary>
        /// An operating-state change can make the variable paths resolvable, so the watches are
        /// rebuilt.
        /// </summary>
        private void OnOperatingChange(object sender, OnlineEventArgs e)
        {
            this.PrepareWatchParameter();
        }

        /// <summary>
        /// Events for unknown applications are ignored; a STOP clears both state boxes, and group
        /// enabling is recalculated for any known application.
        /// </summary>
        private void OnApplicationStateChanged(object sender, OnlineEventArgs e)
        {
            IOnlineApplication oa = APEnvironment.OnlineMgr.GetApplication(e.GuidObject);
            if (oa == null)
            {
                return;
            }
            if (oa.ApplicationState == ApplicationState.STOP)
            {
                this._tbCurrentState.Text = string.Empty;
                this._tbRequestedState.Text = string.Empty;
            }
            this.EnableGroups();
        }

        /// <summary>
        /// Login and logout both change whether an online application is in RUN, so the groups are
        /// recalculated.
        /// </summary>
        void OnlineMgr_AfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            this.EnableGroups();
        }

        void OnlineMgr_AfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            this.EnableGroups();
        }

        /// <summary>
        /// Performs the reload requested by _ehParameterChanged; the flag is cleared before Reload
        /// so a reload that repaints does not start again.
        /// </summary>
        private void EtherCATOnlinePage_Paint(object sender, PaintEventArgs e)
        {
            if (this._bReload)
            {
                this._bReload = false;
                this.Reload();
            }
        }

        public bool HasOnlineMode
        {
            get
            {
                return true;
            }
        }
        #endregion
        
        /// <summary>
        /// CRC-8 over the first uiSize bytes, MSB first, with polynomial 0x07 and start value 0xFF;
        /// e.g. for a first byte 0x12, 0xFF^0x12 = 0xED, whose top bit gives (0x1DA ^ 0x07)
        /// truncated to 0xDD after the first of eight shifts.
        /// </summary>
        byte CalcEEpromCRC(byte[] byData, uint uiSize)
        {
            byte byCrc = 0xff;
            for (uint i = 0; i < uiSize; i++)
            {
                byCrc ^= byData[i];
                for (uint j = 0; j < 8; j++)
                {
                    if ((byCrc & 0x80) != 0)
                    {
                        byCrc = (byte)((byCrc << 1) ^ 0x07);
                    }
                    else
                    {
                        byCrc = (byte)((byCrc << 1));
                    }
                }
            }
            return byCrc;
        }

        /// <summary>
        /// Builds a 28-byte EEPROM header from the XML config data and the slave's identity
        /// parameters, then writes it with EEpromDownload.
        /// </summary>
        private void _btWriteEEpromXML_Click(object sender, EventArgs e)
        {
            byte[] txt = new byte[0x001c];
            // ConfigData is copied to offset 0; Array.CopyTo throws if it has more than 28 bytes,
            // and any unused bytes stay 0.
            _editor.XmlHelper.ConfigData.CopyTo(txt, 0);
            // The checksum over bytes 0 to 13 is stored in byte 14, so it must be computed before
            // the identity fields are written at 16 and above.
            txt[14] = CalcEEpromCRC(txt, 14);

            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            IConnector slave = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, false);
            String stValue;

            if (slave.HostParameterSet.Contains(ETCConstants.ETC_VENDORIDSLAVE))
            {
                stValue = slave.HostParameterSet.GetParameter(ETCConstants.ETC_VENDORIDSLAVE).Value;
                uint uiValue;
                // The vendor ID goes through the IEC converter, which lets it accept IEC literal
                // syntax, and is stored as 4 bytes at offset 16 in the machine's byte order.
                ConvertHelper.ConvertToUInt32(converter, stValue, out uiValue);
                BitConverter.GetBytes(uiValue).CopyTo(txt, 16);
            }
            if (slave.HostParameterSet.Contains(ETCConstants.ETC_PRODUCTCODESLAVE))
            {
                stValue = slave.HostParameterSet.GetParameter(ETCConstants.ETC_PRODUCTCODESLAVE).Value;
                uint uiValue;
                // Product code (offset 20) and revision (offset 24) use plain decimal TryParse, so
                // an unparsable value is written as 0.
                uint.TryParse(stValue, out uiValue);
                BitConverter.GetBytes(uiValue).CopyTo(txt, 20);
            }
            if (slave.HostParameterSet.Contains(ETCConstants.ETC_REVNUMBEROFSLAVE))
            {
                stValue = slave.HostParameterSet.GetParameter(ETCConstants.ETC_REVNUMBEROFSLAVE).Value;
                uint uiValue;
                uint.TryParse(stValue, out uiValue);
                BitConverter.GetBytes(uiValue).CopyTo(txt, 24);
            }

            try
            {
                this.OnOffButtons(false);
                // Progress maximum equals the image length of 28, and the bar steps once per
                // callback.
                this._progress.Maximum = txt.Length;
                this._bIsEEpromUpDownload = true;

                string strError;
                IDeviceObject device = this.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                APEnvironment.EthercatService.EEpromDownload(null, device, txt, out strError, new EtherCATProgressCallback(this.progressTimerCallback));
                if (!string.IsNullOrEmpty(strError))
                {
                    EtherCATMessage message = new EtherCATMessage(strError, PELTELOR.ElreVia.Core.Messages.Severity.Error, Guid.Empty, 0);
                    APEnvironment.MessageStorage.AddMessage(EtherCATMessageCategory.Instance, message);
                }
                this._bIsEEpromUpDownload = false;
                this.OnOffButtons(true);
            }
            catch
            {
                ;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-created controls; the three expandable groups are what EnableGroups and the
        /// state handlers enable and disable.
        /// </summary>
        private ExpandableGroupBox _grpStateMachine;
        private Label label2;
        private TextBox _tbRequestedState;
        private Label label1;
        private TextBox _tbCurrentState;
        private Button _btSaveOp;
        private Button _btBootstrap;
        private Button _btOp;
        private Button _btPreOp;
        private Button _btInit;
        private ExpandableGroupBox _grpFoE;
        private Button _btUpload;
        private Button _btDownload;
        private ExpandableGroupBox _grpEeprom;
        private Button _btReadEeprom;
        private Button _btWriteEeprom;
        private OpenFileDialog openFileDialog1;
        private SaveFileDialog saveFileDialog1;
        private ProgressBar _progress;
        private Button _btWriteEEpromXML;

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EtherCATOnlinePage));
            this._grpStateMachine = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this._tbRequestedState = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this._tbCurrentState = new System.Windows.Forms.TextBox();
            this._btSaveOp = new System.Windows.Forms.Button();
            this._btBootstrap = new System.Windows.Forms.Button();
            this._btOp = new System.Windows.Forms.Button();
            this._btPreOp = new System.Windows.Forms.Button();
            this._btInit = new System.Windows.Forms.Button();
            this._grpFoE = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._btUpload = new System.Windows.Forms.Button();
            this._btDownload = new System.Windows.Forms.Button();
            this._grpEeprom = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._btWriteEEpromXML = new System.Windows.Forms.Button();
            this._btReadEeprom = new System.Windows.Forms.Button();
            this._btWriteEeprom = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this._progress = new System.Windows.Forms.ProgressBar();
            this._grpStateMachine.SuspendLayout();
            this._grpFoE.SuspendLayout();
            this._grpEeprom.SuspendLayout();
            this.SuspendLayout();
            // 
            // _grpStateMachine
            // 
            resources.ApplyResources(this._grpStateMachine, "_grpStateMachine");
            this._grpStateMachine.BackColor = System.Drawing.Color.Transparent;
            this._grpStateMachine.Controls.Add(this.label2);
            this._grpStateMachine.Controls.Add(this._tbRequestedState);
            this._grpStateMachine.Controls.Add(this.label1);
            this._grpStateMachine.Controls.Add(this._tbCurrentState);
            this._grpStateMachine.Controls.Add(this._btSaveOp);
            this._grpStateMachine.Controls.Add(this._btBootstrap);
            this._grpStateMachine.Controls.Add(this._btOp);
            this._grpStateMachine.Controls.Add(this._btPreOp);
            this._grpStateMachine.Controls.Add(this._btInit);
            this._grpStateMachine.ExpandedHeight = 110;
            this._grpStateMachine.HeaderTooltip = null;
            this._grpStateMachine.Name = "_grpStateMachine";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _tbRequestedState
            // 
            resources.ApplyResources(this._tbRequestedState, "_tbRequestedState");
            this._tbRequestedState.Name = "_tbRequestedState";
            this._tbRequestedState.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _tbCurrentState
            // 
            resources.ApplyResources(this._tbCurrentState, "_tbCurrentState");
            this._tbCurrentState.Name = "_tbCurrentState";
            this._tbCurrentState.ReadOnly = true;
            // 
            // _btSaveOp
            // 
            resources.ApplyResources(this._btSaveOp, "_btSaveOp");
            this._btSaveOp.Name = "_btSaveOp";
            this._btSaveOp.UseVisualStyleBackColor = true;
            this._btSaveOp.Click += new System.EventHandler(this._btSaveOp_Click);
            // 
            // _btBootstrap
            // 
            resources.ApplyResources(this._btBootstrap, "_btBootstrap");
            this._btBootstrap.Name = "_btBootstrap";
            this._btBootstrap.UseVisualStyleBackColor = true;
            this._btBootstrap.Click += new System.EventHandler(this._btBootstrap_Click);
            // 
            // _btOp
            // 
            resources.ApplyResources(this._btOp, "_btOp");
            this._btOp.Name = "_btOp";
            this._btOp.UseVisualStyleBackColor = true;
            this._btOp.Click += new System.EventHandler(this._btOp_Click);
            // 
            // _btPreOp
            // 
            resources.ApplyResources(this._btPreOp, "_btPreOp");
            this._btPreOp.Name = "_btPreOp";
            this._btPreOp.UseVisualStyleBackColor = true;
            this._btPreOp.Click += new System.EventHandler(this._btPreOp_Click);
            // 
            // _btInit
            // 
            resources.ApplyResources(this._btInit, "_btInit");
            this._btInit.Name = "_btInit";
            this._btInit.UseVisualStyleBackColor = true;
            this._btInit.Click += new System.EventHandler(this._btInit_Click);
            // 
            // _grpFoE
            // 
            resources.ApplyResources(this._grpFoE, "_grpFoE");
            this._grpFoE.BackColor = System.Drawing.Color.Transparent;
            this._grpFoE.Controls.Add(this._btUpload);
            this._grpFoE.Controls.Add(this._btDownload);
            this._grpFoE.ExpandedHeight = 55;
            this._grpFoE.HeaderTooltip = null;
            this._grpFoE.Name = "_grpFoE";
            // 
            // _btUpload
            // 
            resources.ApplyResources(this._btUpload, "_btUpload");
            this._btUpload.Name = "_btUpload";
            this._btUpload.UseVisualStyleBackColor = true;
            this._btUpload.Click += new System.EventHandler(this._btUpload_Click);
            // 
            // _btDownload
            // 
            resources.ApplyResources(this._btDownload, "_btDownload");
            this._btDownload.Name = "_btDownload";
            this._btDownload.UseVisualStyleBackColor = true;
            this._btDownload.Click += new System.EventHandler(this._btDownload_Click);
            // 
            // _grpEeprom
            // 
            resources.ApplyResources(this._grpEeprom, "_grpEeprom");
            this._grpEeprom.BackColor = System.Drawing.Color.Transparent;
            this._grpEeprom.Controls.Add(this._btWriteEEpromXML);
            this._grpEeprom.Controls.Add(this._btReadEeprom);
            this._grpEeprom.Controls.Add(this._btWriteEeprom);
            this._grpEeprom.ExpandedHeight = 55;
            this._grpEeprom.HeaderTooltip = null;
            this._grpEeprom.Name = "_grpEeprom";
            // 
            // _btWriteEEpromXML
            // 
            resources.ApplyResources(this._btWriteEEpromXML, "_btWriteEEpromXML");
            this._btWriteEEpromXML.Name = "_btWriteEEpromXML";
            this._btWriteEEpromXML.UseVisualStyleBackColor = true;
            this._btWriteEEpromXML.Click += new System.EventHandler(this._btWriteEEpromXML_Click);
            // 
            // _btReadEeprom
            // 
            resources.ApplyResources(this._btReadEeprom, "_btReadEeprom");
            this._btReadEeprom.Name = "_btReadEeprom";
            this._btReadEeprom.UseVisualStyleBackColor = true;
            this._btReadEeprom.Click += new System.EventHandler(this._btReadEeprom_Click);
            // 
            // _btWriteEeprom
            // 
            resources.ApplyResources(this._btWriteEeprom, "_btWriteEeprom");
            this._btWriteEeprom.Name = "_btWriteEeprom";
            this._btWriteEeprom.UseVisualStyleBackColor = true;
            this._btWriteEeprom.Click += new System.EventHandler(this._btWriteEeprom_Click);
            // 
            // _progress
            // 
            resources.ApplyResources(this._progress, "_progress");
            this._progress.Name = "_progress";
            // 
            // EtherCATOnlinePage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._progress);
            this.Controls.Add(this._grpEeprom);
            this.Controls.Add(this._grpFoE);
            this.Controls.Add(this._grpStateMachine);
            this.Name = "EtherCATOnlinePage";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.EtherCATOnlinePage_Paint);
            this._grpStateMachine.ResumeLayout(false);
            this._grpStateMachine.PerformLayout();
            this._grpFoE.ResumeLayout(false);
            this._grpEeprom.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
