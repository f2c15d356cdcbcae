/*
 * Lets the user back up and restore an online device. Read and load handlers call Clear, get an
 * IBackupAndRestoreInformation from the service or the device, keep it in _lastBackupInfo and pass
 * it to Refill, which turns its file entries into component and file nodes in the tree table and
 * sets the mode dropdown. Create and restore handlers rebuild an information object from the
 * checked tree rows through GetSelectedBackupInformationFromUI. After every operation
 * UpdateControlStates recomputes which buttons are enabled and what the labels show. The handlers
 * share _lastBackupInfo, _model, _bSimpleMode and the static bitmaps.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Breakpoints;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public partial class BackupAndRestoreControl : UserControl
    {
        // constants
        private const int INDEX_MODE_NOT_SUPPORTED = 0;
        /// <summary>
        /// Dropdown indices; they must match the order in which the constructor adds the four mode
        /// items, with index 0 meaning no information.
        /// </summary>
        private const int INDEX_MODE_APPLICATION = 1;
        private const int INDEX_MODE_FIRMWARE = 2;
        private const int INDEX_MODE_APPLICATION_AND_FIRMWARE = 3;
       
        //members
        private bool _bSimpleMode = false;
        /// <summary>
        /// Shared by all instances and created once, by the first constructor call.
        /// GetSelectedBackupInformationFromUI compares s_bmpEmpty by reference, so these exact
        /// instances must be the ones placed in the tree rows.
        /// </summary>
        private static Bitmap s_bmpLoadFromDisc;
        private static Bitmap s_bmpSaveFromDisc;
        private static Bitmap s_bmpChecked;
        private static Bitmap s_bmpUnchecked;
        private static Bitmap s_bmpActive;
        private static Bitmap s_bmpEmpty;
        /// <summary>
        /// Set by Shutdown; a second call returns early.
        /// </summary>
        private bool _bShutdown = false;
        /// <summary>
        /// Performs the backup and restore operations; the constructor asserts that it is not null.
        /// </summary>
        private BackupAndRestoreService _svc;
        /// <summary>
        /// Used directly for the running-application check and for copying a backup file to the
        /// device.
        /// </summary>
        private IOnlineDevice10 _online;
        /// <summary>
        /// Passed to the model when it is created and not read again afterwards.
        /// </summary>
        private bool _bUserCanSelect = true;
        private TreeTableView _treeTableView = new TreeTableView();
        private BackupAndRestoreModel _model;
        /// <summary>
        /// The information most recently read or loaded. Clear sets it to null, and
        /// UpdateControlStates bases button states on it.
        /// </summary>
        private IBackupAndRestoreInformation _lastBackupInfo;


        /// <summary>
        /// Initializes a new instance of the <see cref="BackupAndRestoreControl"/> class.
        /// </summary>
        /// <param name="online">The online device.</param>
        /// <param name="bCanSelect">if set to <c>true</c> the user can select entries.</param>
        /// <param name="svc">The backup and restore service.</param>
        public BackupAndRestoreControl(IOnlineDevice10 online, bool bCanSelect, BackupAndRestoreService svc)
        {
            // Checked only in debug builds; a release build accepts null and fails later.
            Debug.Assert(svc != null && online != null);
            InitializeComponent();
            _bUserCanSelect = bCanSelect;
            _svc = svc;
            _online = online;

            // These placeholders stay until UpdateControlStates finds a device identification to
            // show.
            _lbID.Text = BRHelper.NO_INFO;
            _lbType.Text = BRHelper.NO_INFO;
            _lbVersion.Text = BRHelper.NO_INFO;

            _tbFileName.Text = BRHelper.NO_INFO;
            _tbFileName.ReadOnly = true;

            _lbSelectedSize.Text = BRHelper.NO_BYTES;

            // The toolbar renderer is set in code rather than in the designer.
            _toolStrip.Renderer = new ProfessionalToolStripRenderer();
            
            _btnOpenDir.Enabled = false;
           
            // Only s_bmpLoadFromDisc is tested, because all six bitmaps are created together in
            // this block.
            if (null == s_bmpLoadFromDisc)
            {
                s_bmpLoadFromDisc = Strings.IconLoadFromDisk.ToBitmap();
                s_bmpSaveFromDisc = Strings.IconSaveToDisk.ToBitmap();
                s_bmpChecked = Strings.IconChecked.ToBitmap();
                s_bmpUnchecked = Strings.IconUnchecked.ToBitmap();
                s_bmpActive = Strings.IconActive.ToBitmap();
                s_bmpEmpty = Strings.IconEmpty.ToBitmap();
            }
            // These assignments replace the images set in InitializeComponent, so the shared
            // bitmaps are what is shown.
            _btnOpenDir.Image = s_bmpLoadFromDisc;
            _btnLoadBackupFileFromDisc.Image = s_bmpLoadFromDisc;
            _btnCreateBackupFileAndSaveToDisc.Image = s_bmpSaveFromDisc;

            // Item order must stay in step with the INDEX_MODE constants used by CurrentMode and
            // Refill.
            _dropdownMode.Items.Add(Strings.BackupAndRestore_NoInformation);
            _dropdownMode.Items.Add(Strings.BackupAndRestore_Application);
            _dropdownMode.Items.Add(Strings.BackupAndRestore_Firmware);
            _dropdownMode.Items.Add(Strings.BackupAndRestore_FirmwareAndApp);
            _dropdownMode.SelectedIndex = 0;
            // Nothing in this class enables the dropdown; only Refill changes its selection.
            _dropdownMode.Enabled = false;
            
            _model = new BackupAndRestoreModel(_bUserCanSelect);
            _treeTableView.Model = _model;
            _treeTableView.Dock = DockStyle.Fill;
            _treeTableView.KeepColumnWidthsAdjusted = true;
            _treeTableView.MultiSelect = false;
            _treeTableView.ShowLines = false;
            _treeTableView.GridLines = true;
            _treeTableView.ShowRootLines = true;
            _treeTableView.OpenEditOnDblClk = false;
            _treeTableView.Indent = 20;
            // Four weights adding up to 100, one per column.
            _treeTableView.DistributeColumnWidths(new int[] { 5, 45, 30, 20 });
            _panelTreeTableView.Controls.Add(_treeTableView);
            // Recomputes the selected size label whenever the model reports a change.
            _model.Changed += new TreeTableModelEventHandler(_model_Changed);
            // The model is still empty here, so this disables the action buttons and shows the
            // placeholders.
            UpdateControlStates();
        }

        //------------------------------------------------------------
        private void _model_Changed(object sender, TreeTableModelEventArgs e)
        {
            // Adds up the Size of every file node under every component and skips only nodes whose
            // column 0 value is a boolean false. Unlike GetSelectedBackupInformationFromUI, the
            // component row's own check value is not consulted. Sizes that do not parse as long
            // add nothing. For example, files sized "100", "200" and "x", with the "200" one
            // unchecked, give a total of 100.
            long total = 0;
            long val = 0;
            
            for (int i = 0; i < _model.Sentinel.ChildCount; ++i)
            {
                // The cast throws if a child is not a ComponentNode.
                ComponentNode comp = (ComponentNode)_model.Sentinel.GetChild(i);
                for (int ii = 0; ii < comp.ChildCount; ++ii)
                {

                    ComponentNode n = (ComponentNode)comp.GetChild(ii);
                    object oVal = n.GetValue(0);
                    if (oVal is bool && !(bool)oVal)
                    {
                        continue;
                    }
                    if (long.TryParse(n.Data.Size, out val))
                    {
                        total += val;
                    }
                }
            }
            _lbSelectedSize.Text = BRHelper.GetWellFormattedFileSize(total);
        }
        
        
        //---Properties---------------------------------------------
        internal static Bitmap BmpActive
        {
            get { return s_bmpActive; }
        }

        internal static Bitmap BmpEmpty
        {
            get { return s_bmpEmpty; }
        }
        
        //---Functions---------------------------------------------
        internal void Shutdown()
        {
            // Makes Shutdown idempotent.
            if(_bShutdown)
            {
                return;
            }
            _bShutdown = true;
        }


        //------------------------------------------------------------
        private void _btnReadBackupInformationFromDevice_Click(object sender, EventArgs e)
        {
            // Clears first, so a failed or cancelled read leaves an empty view instead of stale
            // data.
            Clear();
            Cursor cTmp = Cursor.Current;
            IProgressCallback progress = null;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                progress = APEnvironment.Engine.StartLengthyOperation();
                progress.NextTask(Strings.FileTransferInitialize, -1, string.Empty);
                // These initial lists are replaced, because the callee must assign out parameters.
                IList<string> lstAppIds = new LList<string>();
                IList<string> lstAppStates = new LList<string>();
                // Warns before reading if any application on the device is running. Cancel is the
                // default answer and aborts, and the finally block still finishes the progress and
                // restores the cursor.
                if (BRHelper.CheckIfAnyAppIsRunning(_online, out lstAppIds, out lstAppStates))
                {
                    string strApps = Environment.NewLine;
                    for (int i = 0; i < lstAppIds.Count; ++i)
                    {
                        // For ids "A" and "B" with states "Run" and "Stop", this builds a blank
                        // line, then "A (Run)" and "B (Stop)" on separate lines.
                        strApps += Environment.NewLine + lstAppIds[i] + " (" + lstAppStates[i] + ")";
                    }
                    strApps = string.Format(Strings.BackupAndRestore_SimpleBackup_PromptWrongAppState, strApps);
                    if (PromptResult.Cancel == APEnvironment.MessageService.Prompt(strApps,
                        PromptChoice.OKCancel, PromptResult.Cancel, "BackupAndRestore_SimpleBackup_PromptWrongAppState"))
                    {
                        return;
                    }
                }

                _lastBackupInfo = _svc.ReadBackupInformationFromDevice();

                // A missing identification or the NotSupported mode is treated as the device not
                // supporting backups.
                if (_lastBackupInfo == null || _lastBackupInfo.DeviceIdentification == null ||
                    BackupAndRestoreMode.NotSupported == _lastBackupInfo.Mode)
                {
                    APEnvironment.MessageService.Information(Strings.BackupAndRestore_NotSupported, "BR_Not_supported");
                    // reset view 
                    _dropdownMode.SelectedIndex = 0;
                    _dropdownMode.Enabled = false;
                    return;
                }
                // On this path _lastBackupInfo stays set but the tree is empty, so
                // UpdateControlStates still disables the actions.
                if (_lastBackupInfo.FileEntries == null || _lastBackupInfo.FileEntries.Count == 0)
                {
                    APEnvironment.MessageService.Information(Strings.BackupAndRestore_NoFilesToBackup, "BR_No_Files_ForBackup");
                    return;
                }
                Refill(_lastBackupInfo);
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "BR_Read_Backup_Info_Failed");
            }
            finally
            {
                // progress is null if StartLengthyOperation threw. The task text is reset before
                // Finish.
                if (progress != null)
                {
                    progress.NextTask(string.Empty, -1, string.Empty);
                    progress.Finish();
                }
                Cursor.Current = cTmp;
                UpdateControlStates();
            }
        }

        
       

        //------------------------------------------------------------

        private void _btnSaveBackupFileToDevice_Click(object sender, EventArgs e)
        {
            // Copies the backup file named in _lastBackupInfo to the device's backup folder. The
            // button is enabled only when that file exists on disk.
            IProgressCallback progress = null;
            // A fresh object identifies this caller for the paired SharedConnect and
            // SharedDisconnect calls.
            object connectObj = new object();
            try
            {
                string strFileName = Path.GetFileName(_lastBackupInfo.FileName);
                // The cast throws when the device does not implement IOnlineDevice3; the catch
                // below reports that as an error.
                IDirectoryFunctionService dirService = ((IOnlineDevice3)_online).CreateDirFunctionService();
                ((IOnlineDevice3)_online).SharedConnect(connectObj);
                // Lists the device root to find out whether the backup folder exists.
                IDirInfo[] files = BRHelper.GetDirectoryInfos(dirService, string.Empty);


                bool bHasSubFolder = false;
                if (files != null)
                {
                    foreach (IDirInfo info in files)
                    {
                        if (info.Flag == BRHelper.FLAG_DIRECTORY && info.Name == BRHelper.BACKUP_FILE_PATH)
                        {
                            bHasSubFolder = true;
                            break;
                        }
                    }
                }
                // The overwrite check runs only when the folder already exists; without it the
                // file cannot be there yet.
                if (bHasSubFolder)
                {
                    files = BRHelper.GetDirectoryInfos(dirService, BRHelper.BACKUP_FILE_PATH);
                    if (files != null)
                    {
                        foreach (IDirInfo info in files)
                        {
                            if (info.Flag == BRHelper.FLAG_FILE && info.Name == strFileName)
                            {
                                string s = string.Format(Strings.Prompt_FileExists, strFileName);
                                // OK is the default answer here, so confirming overwrites the
                                // file. Cancel returns, but the finally block still disconnects.
                                if (PromptResult.Cancel == APEnvironment.MessageService.Prompt(s,
                                    PromptChoice.OKCancel, PromptResult.OK, "BR_Prompt_Overwrite_Backup_File"))
                                {
                                    return;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                }

                progress = APEnvironment.Engine.StartLengthyOperation();
                progress.NextTask(Strings.FileTransferInitialize, -1, string.Empty);
                                
                // The target path is the backup folder, a slash and the local file name without
                // its directory.
                BRHelper.ExecuteFileTransferToDevice(_online, 
                                                     _lastBackupInfo.FileName, 
                                                     BRHelper.BACKUP_FILE_PATH + "/" + strFileName,
                                                     progress);
            }
            catch (Exception exc)
            {
                APEnvironment.MessageService.Error(exc.Message, "BR_Storing_Backup_On_Device_Failed");
            }
            finally
            {
                if (progress != null)
                {
                    progress.NextTask(string.Empty, -1, string.Empty);
                    progress.Finish();
                }
                // Disconnect errors are swallowed so that UpdateControlStates always runs.
                // Disconnect happens only while the device reports a connection.
                try
                {
                    if (_online.IsConnected)
                    {
                        ((IOnlineDevice3)_online).SharedDisconnect(connectObj);
                    }
                }
                catch
                {
                }
                
                UpdateControlStates();
            }
        }

        //------------------------------------------------------------
        private void _btnCreateBackupFileAndSaveToDisc_Click(object sender, EventArgs e)
        {
            // Needs loaded tree content and information. The button state normally guarantees
            // this, but the check guards a direct call.
            if(_model.Sentinel.ChildCount == 0 || _lastBackupInfo == null)
            {
                return;
            }
            bool bBackupCreated = false;
            IProgressCallback progress = null;
            Cursor cTmp = Cursor.Current;

            try
            {
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.AddExtension = true;
                dlg.DefaultExt = BRHelper.BACKUP_FILE_EXTENSION;
                dlg.Filter = BRHelper.BACKUP_FILE_FILTER;
                dlg.OverwritePrompt = true;
                if (DialogResult.OK == dlg.ShowDialog(APEnvironment.FrameForm))
                {
                    // The information is built from the checked rows, so unchecked files are left
                    // out of the backup file.
                    IBackupAndRestoreInformation info = GetSelectedBackupInformationFromUI();
                    if (_lastBackupInfo != null)
                    {
                        // GetSelectedBackupInformationFromUI creates a new object without an
                        // identification, so it is copied from the last read.
                        info.DeviceIdentification = _lastBackupInfo.DeviceIdentification;
                    }
                    progress = APEnvironment.Engine.StartLengthyOperation();
                    progress.NextTask(Strings.FileTransferInitialize, -1, string.Empty);
                    

                    Cursor.Current = Cursors.WaitCursor;
                    _svc.StartCreatingBackupFile(info, dlg.FileName, progress);
                    if (_lastBackupInfo != null)
                    {
                        // A non-empty FileName makes UpdateControlStates disable this button, make
                        // the comment read-only and enable Restore and Save to device once the
                        // file exists.
                        _lastBackupInfo.FileName = dlg.FileName;
                    }
                    info.FileName = dlg.FileName;
                    _tbFileName.Text = dlg.FileName;
                    bBackupCreated = true;
                    // Called with false on success. The catch calls it with true after a failure
                    // and ignores errors from that call.
                    _svc.EndCreatingBackupFile(false);
                }
            }
            catch (Exception exc)
            {
                APEnvironment.MessageService.Error(exc.Message, "BR_Creating_Backup_Failed");
                try
                {
                    _svc.EndCreatingBackupFile(true);
                }
                catch
                {
                }
            }
            finally
            {
                if (progress != null)
                {
                    progress.NextTask(string.Empty, -1, string.Empty);
                    progress.Finish();
                }
                Cursor.Current = cTmp;
                UpdateControlStates();
                // The success message is shown only after the progress has finished and the
                // controls have been updated.
                if (bBackupCreated)
                {
                    APEnvironment.MessageService.Information(Strings.BackupAndRestore_Result_BackupOK, "BackupAndRestore_Result_BackupOK");
                }
            }
        }

        //------------------------------------------------------------
        private void _btnLoadBackupFileFromDevice_Click(object sender, EventArgs e)
        {
            // The progress starts before the try, so the finally block can always finish it.
            Clear();
            IProgressCallback progress = APEnvironment.Engine.StartLengthyOperation();
            progress.NextTask(Strings.FileTransferInitialize, -1, string.Empty);


            Cursor cTmp = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                _lastBackupInfo = _svc.LoadBackupFileFromDevice(progress);
                // Refill ignores a null result and leaves the cleared view.
                Refill(_lastBackupInfo);
            }
            catch(OperationCanceledException)
            {
            }
            catch(Exception exc)
            {
                APEnvironment.MessageService.Error(exc.Message, "BR_Load_Backup_From_Device_Failed");
            }
            finally
            {
                if (progress != null)
                {
                    progress.NextTask(string.Empty, -1, string.Empty);
                    progress.Finish();
                }
                Cursor.Current = cTmp;
                UpdateControlStates();
            }
        }

        //------------------------------------------------------------
        private void _btnLoadBackupFileFromDisc_Click(object sender, EventArgs e)
        {
            // No progress or wait cursor here. UpdateControlStates runs after the catch, whether
            // or not loading failed.
            Clear();
            try
            {
                _lastBackupInfo = _svc.LoadBackupFileFromDisc();
                Refill(_lastBackupInfo);
            }
            catch (Exception exc)
            {
                APEnvironment.MessageService.Error(exc.Message, "BR_Load_Backup_From_Disc_Failed");
            }
            UpdateControlStates();
        }

        //------------------------------------------------------------
        private void _btnRestoreToDevice_Click(object sender, EventArgs e)
        {
            // Both the tree and the information are needed to build the restore request.
            if (_model.Sentinel.ChildCount == 0 || _lastBackupInfo == null)
            {
                return;
            }

            // No is the default answer, so dismissing the prompt does not start a restore.
            if (PromptResult.No == APEnvironment.MessageService.Prompt(Strings.BackupAndRestore_Prompt_StartRestore,
                PromptChoice.YesNo, PromptResult.No, "BackupAndRestore_Prompt_StartRestore"))
            {
                return;
            }

            
          
            Cursor cTmp = Cursor.Current;
            bool bRestoreCreated = false;
            IProgressCallback progress = APEnvironment.Engine.StartLengthyOperation();
            progress.NextTask(Strings.FileTransferInitialize, -1, string.Empty);

            try
            {
                Cursor.Current = Cursors.WaitCursor;
                IBackupAndRestoreInformation info = GetSelectedBackupInformationFromUI();
                if (_lastBackupInfo != null)
                {
                    info.DeviceIdentification = _lastBackupInfo.DeviceIdentification;
                }
                IList<string> lstAppIds = new LList<string>();
                IList<string> lstAppStates = new LList<string>();

                // The running-application check applies only to SimpleBackup restores. Cancel
                // returns inside the try, so no success message follows.
                if (info.Mode == BackupAndRestoreMode.SimpleBackup && 
                    BRHelper.CheckIfAnyAppIsRunning(_online, out lstAppIds, out lstAppStates))
                {
                    string strApps = Environment.NewLine;
                    for (int i = 0; i < lstAppIds.Count; ++i)
                    {
                        strApps += Environment.NewLine + lstAppIds[i] + " (" + lstAppStates[i] + ")";
                    }
                    strApps = string.Format(Strings.BackupAndRestore_SimpleRestore_PromptWrongAppState, strApps);
                    if (PromptResult.Cancel == APEnvironment.MessageService.Prompt(strApps,
                        PromptChoice.OKCancel, PromptResult.Cancel, "BackupAndRestore_SimpleBackup_PromptWrongAppState"))
                    {
                        return;
                    }
                }

                // bRestart is true only when the mode shares no bit with Firmware, for example
                // Application alone. Firmware modes pass false.
                bool bRestart = (0 == (info.Mode & BackupAndRestoreMode.Firmware));
                _svc.StartRestoreToDevice(false, bRestart, info, progress);
                bRestoreCreated = true;
            }
            catch (Exception exc)
            {
                APEnvironment.MessageService.Error(exc.Message, "BR_Restore_To_Device_Failed");
                // On failure EndRestoreToDevice(false) is attempted and its own errors are
                // ignored, so only the first error is shown.
                try
                {
                    _svc.EndRestoreToDevice(false);
                }
                catch
                {
                }
            }
            finally
            {
                if (progress != null)
                {
                    progress.NextTask(string.Empty, -1, string.Empty);
                    progress.Finish();
                }
                Cursor.Current = cTmp;
                UpdateControlStates();
                if (bRestoreCreated)
                {
                    // The success text is followed by a blank line and the restart request.
                    string s = Strings.BackupAndRestore_Result_RestoreOK;
                    s += Environment.NewLine + Environment.NewLine + Strings.BackupAndRestore_Result_PleaseRestart;
                    APEnvironment.MessageService.Information(s, "BackupAndRestore_Result_RestoreOK");
                }
            }
        }

        //------------------------------------------------------------
        private void UpdateControlStates()
        {
            // The actions need tree content, information and a device identification. A read that
            // returned no files fails the first condition.
            bool bEnable = _model.Sentinel.ChildCount > 0 && _lastBackupInfo != null &&
                _lastBackupInfo.DeviceIdentification != null;

            // The comment is editable only while FileName is exactly empty, meaning the
            // information is not yet stored in a file. A null FileName also makes it read-only and
            // disables Create.
            _tbInfo.ReadOnly = !bEnable || _lastBackupInfo.FileName != string.Empty;
            
            _btnCreateBackupFileAndSaveToDisc.Enabled = bEnable && _lastBackupInfo.FileName == string.Empty;
            // Restore and Save to device share one rule: the file named in the information must
            // exist.
            _btnRestoreBackupToDevice.Enabled = bEnable && AuthFile.Exists(_lastBackupInfo.FileName);
            _btnSaveBackupFileToDevice.Enabled = _btnRestoreBackupToDevice.Enabled;
            
            
            // Always cleared first, so the open-folder button below follows only the information's
            // file name.
            _tbFileName.Text = string.Empty;
            
            if (bEnable)
            {
                if (!string.IsNullOrEmpty(_lastBackupInfo.FileName))
                {
                    _tbFileName.Text = _lastBackupInfo.FileName;
                }
                _lbID.Text = _lastBackupInfo.DeviceIdentification.Id;
                _lbType.Text = _lastBackupInfo.DeviceIdentification.Type.ToString();
                _lbVersion.Text = _lastBackupInfo.DeviceIdentification.Version;
            }
            else
            {
                _lbID.Text = BRHelper.NO_INFO;
                _lbType.Text = BRHelper.NO_INFO;
                _lbVersion.Text = BRHelper.NO_INFO;
                _lbSelectedSize.Text = BRHelper.NO_BYTES;
                // Resetting also clears the size label and the comment, so nothing from earlier
                // information remains.
                _tbInfo.Text = string.Empty;
            }
            _btnOpenDir.Enabled = !String.IsNullOrEmpty(_tbFileName.Text);
        }

        //------------------------------------------------------------
        private IBackupAndRestoreInformation GetSelectedBackupInformationFromUI()
        {
            // Builds a new information object from the UI. The mode comes from _bSimpleMode or the
            // dropdown; the comment and file name come from the text boxes.
            IBackupAndRestoreInformation info = new BackupAndRestoreInformation();
            if (_bSimpleMode)
            {
                info.Mode = BackupAndRestoreMode.SimpleBackup;
            }
            else
            {
                info.Mode = CurrentMode;
            }

            info.Comment = _tbInfo.Text;
            info.FileName = _tbFileName.Text;

            // FileEntries is filled only when the tree has components; otherwise it keeps the
            // default of BackupAndRestoreInformation.
            if (_model.Sentinel.ChildCount > 0)
            {
                info.SetFileEntries(new LList<IBackupFileEntry>());
                for (int i = 0; i < _model.Sentinel.ChildCount; ++i)
                {
                    ComponentNode comp = (ComponentNode)_model.Sentinel.GetChild(i);
                    // Components without files add nothing.
                    if (comp == null || comp.ChildCount == 0)
                    {
                        continue;
                    }
                    // An unchecked component skips all its files, whatever their own check values
                    // are.
                    object oCheckComp = comp.GetValue(0);
                    if (oCheckComp is bool && !(bool)oCheckComp)
                    {
                        continue;
                    }
                    string strTop = comp.GetValue(1) as string;
                    for (int ii = 0; ii < comp.ChildCount; ++ii)
                    {

                        ComponentNode n = (ComponentNode)comp.GetChild(ii);
                        object oCheck = n.GetValue(0);
                        if (oCheck is bool && !(bool)oCheck)
                        {
                            continue;
                        }
                        // A row showing the shared empty bitmap is not a selectable file and is
                        // left out.
                        if (oCheck == s_bmpEmpty)
                        {
                            continue;
                        }
                        
                        #region Evaluate flags
                        BackupAndRestoreFlags flags = n.Data.FileFlags;
                        long ui = 0;
                        if (!long.TryParse(n.Data.Size, out ui))
                        {
                            // An unparsable size is stored as 0 bytes.
                            ui = 0;
                        }
                        #endregion

                        // The component name comes from column 1 of the component row and the path
                        // from column 2 of the file row.
                        IBackupFileEntry e = new BackupFileEntry(strTop, (string)n.GetValue(2), ui, flags);
                        info.FileEntries.Add(e);
                    }
                }
            }
            return info;
        }


        // ------------------------------------------------------------
        private BackupAndRestoreMode CurrentMode
        {
            // Index 0, or -1 when nothing is selected, maps to NotSupported.
            get
            {
                BackupAndRestoreMode mode = BackupAndRestoreMode.NotSupported;
                if (_dropdownMode.SelectedIndex == INDEX_MODE_APPLICATION)
                {
                    mode = BackupAndRestoreMode.Application;
                }
                else if (_dropdownMode.SelectedIndex == INDEX_MODE_FIRMWARE)
                {
                    mode = BackupAndRestoreMode.Firmware;
                }
                else if (_dropdownMode.SelectedIndex == INDEX_MODE_APPLICATION_AND_FIRMWARE)
                {
                    mode = BackupAndRestoreMode.ApplicationAndFirmware;
                }
                return mode;
            }
        }

        // ------------------------------------------------------------
        private void Clear()
        {
            // Empties the tree and forgets the information, then UpdateControlStates resets labels
            // and disables the actions.
            _model.Clear();
            _lastBackupInfo = null;
            _dropdownMode.SelectedIndex = 0;
            _dropdownMode.Enabled = false;
            UpdateControlStates();
        }

        // ------------------------------------------------------------
        private void Refill(IBackupAndRestoreInformation info)
        {
            // A null argument changes nothing.
            if (info != null)
            {
                _dropdownMode.SelectedIndex = 0;
                _dropdownMode.Enabled = false;
                _bSimpleMode = false;

                // SimpleBackup is shown as Application, and _bSimpleMode records it so that
                // GetSelectedBackupInformationFromUI sends SimpleBackup back. Modes not listed
                // leave index 0.
                if (info.Mode == BackupAndRestoreMode.SimpleBackup)
                {
                    _dropdownMode.SelectedIndex = INDEX_MODE_APPLICATION;
                    _bSimpleMode = true;
                }
                else if (info.Mode == BackupAndRestoreMode.Application)
                {
                    _dropdownMode.SelectedIndex = INDEX_MODE_APPLICATION;
                }
                else if (info.Mode == BackupAndRestoreMode.Firmware)
                {
                    _dropdownMode.SelectedIndex = INDEX_MODE_FIRMWARE;
                }
                else if (info.Mode == BackupAndRestoreMode.ApplicationAndFirmware)
                {
                    _dropdownMode.SelectedIndex = INDEX_MODE_APPLICATION_AND_FIRMWARE;
                }

                long ui = 0;
                LList<NodeData> modelNodes = new LList<NodeData>();
                LList<NodeData> modelFileNodes = new LList<NodeData>();
               
                // A new component node starts whenever an entry's Component differs from the one
                // before it. The input order therefore decides grouping: components "A", "B", "A"
                // give three nodes, two of them named A.
                string strTopDir = string.Empty;
                NodeData topDir = null;
                foreach (IBackupFileEntry entry in info.FileEntries)
                {
                    if (strTopDir != entry.Component)
                    {
                        if (topDir != null)
                        {
                            topDir.Children = modelFileNodes; 
                        }
                        strTopDir = entry.Component;
                        modelFileNodes = new LList<NodeData>();
                        topDir = new NodeData(entry.Component, string.Empty, string.Empty, modelFileNodes, 0);
                        modelNodes.Add(topDir);
                    }
                    ui += entry.FileSize;

                    
                    // The component's flags are the OR of its files' flags, but a file with
                    // AlwaysRestoreInit adds none. Files flagged X and X|AlwaysRestoreInit give
                    // the component X.
                    if(!entry.Flags.HasFlag(BackupAndRestoreFlags.AlwaysRestoreInit))
                    {
                        topDir.FileFlags = topDir.FileFlags | entry.Flags;
                    }

                    // The size is stored as a decimal string; _model_Changed and
                    // GetSelectedBackupInformationFromUI parse it back with long.TryParse.
                    NodeData fileNode = new NodeData(string.Empty, entry.Path, entry.FileSize.ToString(), null, entry.Flags);
                    modelFileNodes.Add(fileNode);
                }

                // The view is suspended during the model refill and expanded afterwards, so every
                // file row is visible.
                _treeTableView.BeginUpdate();
                _model.Refill(modelNodes);
                _treeTableView.EndUpdate(); 
                _treeTableView.ExpandAll();
                _lbSelectedSize.Text = BRHelper.GetWellFormattedFileSize(ui);
                _tbInfo.Text = info.Comment;
            }
        }

        /// <summary>
        /// Opens the folder that contains the file named in the text box. Invalid paths and
        /// failures to start the process are ignored.
        /// </summary>
        private void _btnOpenDir_Click(object sender, EventArgs e)
        {
            try
            {
                string dir = Path.GetDirectoryName(_tbFileName.Text);
                if (Directory.Exists(dir))
                {
                    System.Diagnostics.Process.Start(dir);
                }
            }
            catch
            {
            }
        }

        //------------------------------------------------------------
        //------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {            
            // Releases only the designer components. The base class disposes the child controls,
            // including the tree table view added to the panel.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing); 
        }
    }
}
