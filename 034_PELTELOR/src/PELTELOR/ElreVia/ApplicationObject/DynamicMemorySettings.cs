/*
 * Provides a properties page that shows and edits an application object's dynamic-memory size and
 * its download-application-content flag. Initialize must be called first, because every editor
 * member forwards to the wrapped editor. Reload copies the object's state into the controls while
 * _bReloadActive is set. The change handlers fire while Reload sets control values, and they skip
 * writing back during that time. Outside a reload, each handler fetches a modifiable object and
 * writes the change straight into it, or calls Reload to resync the controls when no such object
 * is available. A size of -1 means dynamic memory is off.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.ApplicationObject
{
    public partial class DynamicMemorySettings : UserControl, IPropertiesEditorView
    {
        /// <summary>
        /// Null until Initialize runs, so ProjectHandle, ObjectGuid, GetObjectToRead and
        /// GetObjectToModify throw NullReferenceException before that call.
        /// </summary>
        private IEditor _editor;

        /// <summary>
        /// True only while Reload runs; the handlers test it so that control values set by Reload
        /// are not written back as user edits.
        /// </summary>
        private bool _bReloadActive;

        public DynamicMemorySettings()
        {
            InitializeComponent();
        }

        public void Initialize(IEditor editor)
        {
            if (editor == null) { throw new ArgumentNullException("editor"); }
            _editor = editor;
        }

        #region IPropertiesEditorView Members

        public Control Control
        {
            get { return this; }
        }

        #endregion

        #region IEditor Members

        public int ProjectHandle
        {
            get { return _editor.ProjectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return _editor.ObjectGuid; }
        }

        /// <summary>
        /// The edited object is always the one the wrapped editor supplies, so the handle and Guid
        /// passed here have no effect.
        /// </summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            // Ignore
        }

        public void Reload()
        {
            // A nested Reload call returns at once instead of restarting the copy.
            if (_bReloadActive)
            {
                return;
            }
            try
            {
                _bReloadActive = true;
                IMetaObject mo = GetObjectToRead(); 
                ApplicationObject applicationObject = mo.Object as ApplicationObject; 
                // -1 means disabled. Any other stored value, for example 4000, is shown as "4000"
                // with the box checked; otherwise "1000" is shown as a greyed-out default.
                if (applicationObject.SizeForDynamicMemory != -1)
                {
                    _tbSize.Text = applicationObject.SizeForDynamicMemory.ToString();
                    _cbSupport.Checked = true;
                }
                else
                {
                    _cbSupport.Checked = false;
                    _tbSize.Text = "1000";
                    _tbSize.Enabled = false;
                }
                // The content checkbox starts cleared and disabled, so the early returns below for
                // a missing device, non-device object or missing target settings leave it that
                // way.
                _checkGenerateAppContent.Checked = false;
                _checkGenerateAppContent.Enabled = false;
                
                IMetaObject deviceMo = APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, applicationObject.DeviceGuid);
                if (deviceMo == null)
                {
                    return;
                }
                IDeviceObject device = deviceMo.Object as IDeviceObject;
                if (device == null)
                {
                    return;
                }
                ITargetSettings settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
                if (settings == null)
                {
                    return;
                }

                // Unsupported targets get both size controls disabled, but the stored size is left
                // unchanged.
                if (!LocalTargetSettings.DynamicMemorySupported.GetBoolValue(settings))
                {
                    _cbSupport.Enabled = false;
                    _tbSize.Enabled = false;
                }
                if (applicationObject.GetRuntimeVersion() >= new Version(3, 5, 0, 0))
                {
                    _checkGenerateAppContent.Enabled = true;
                    _checkGenerateAppContent.Checked = applicationObject.DownloadApplicationContent;
                }
                else
                {
                    applicationObject.DownloadApplicationContent = false;
                    _checkGenerateAppContent.Checked = false;
                }
            }
            finally
            {
                // Runs on every exit, including the early returns and exceptions, so the handlers
                // are never left permanently muted.
                _bReloadActive = false;
            }
        }

        /// <summary>
        /// Asks the library loader for the "CDS_MemMan" placeholder library for this application
        /// and returns true when a reference string comes back, false when it is null.
        /// </summary>
        internal static bool TryToInsertImplicitLibrary(IMetaObject moappl)
        {
            string stLibraryReference = APEnvironment.LibraryLoader.LoadPlaceholderLibrary(
                "CDS_MemMan", "CDS_MemMan, 3.3.2.0 (PELTELOR - Smart Software Solutions GmbH)",
                moappl.ProjectHandle, moappl.ObjectGuid, Guid.Empty, true);   
     
            if (stLibraryReference != null)
            {
                string name; string group; string company;
                APEnvironment.LibraryLoader.ParseDisplayName(stLibraryReference, out name, out group, out company);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Edits are already written by the change handlers to the object from GetObjectToModify,
        /// so there is nothing left to store here.
        /// </summary>
        public void Save(bool bCommit)
        {
        }
        #endregion

        #region IEditor Members


        public IMetaObject GetObjectToRead()
        {
            return _editor.GetObjectToRead();
        }

        public IMetaObject GetObjectToModify()
        {
            return _editor.GetObjectToModify();
        }

        #endregion

        #region EventHandler
        /// <summary>
        /// Checking the box re-enables the text box and validates its current text into the size;
        /// unchecking it disables the box and stores -1. Exceptions are reported through the
        /// message service rather than thrown.
        /// </summary>
        private void _cbSupport_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                try
                {
                    IMetaObject moToReload = GetObjectToModify();
                    if (moToReload != null)
                    {
                        ApplicationObject applicationObject = moToReload.Object as ApplicationObject;
                        if (applicationObject != null)
                        {
                            if (_cbSupport.Checked)
                            {
                                // A size that fails the check stores -1, leaving dynamic memory
                                // off while the box stays checked, and shows the error so the
                                // value can be corrected.
                                _tbSize.Enabled = true;
                                StoreSize(applicationObject);
                            }
                            else
                            {
                                _tbSize.Enabled = false;
                                applicationObject.SizeForDynamicMemory = -1;
                            }                            
                        }
                        else
                        {
                            // The object is not an ApplicationObject, so the controls are resynced
                            // from the readable object instead of writing.
                            Reload();
                        }
                    }
                    else
                    {
                        Reload();
                    }
                }
                catch (Exception ex)
                {
                    APEnvironment.Engine.MessageService.Error(ex.Message);
                }
            }
        }

        private void _tbSize_TextChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                try
                {
                    IMetaObject moToReload = GetObjectToModify();
                    if (moToReload != null)
                    {
                        ApplicationObject applicationObject = moToReload.Object as ApplicationObject;
                        if (applicationObject != null)
                        {
                            // The size is cleared first, so while the box is unchecked, typing
                            // never turns dynamic memory on.
                            applicationObject.SizeForDynamicMemory = -1;
                            if (_cbSupport.Checked)
                                StoreSize(applicationObject);
                        }
                        else
                        {
                            Reload();
                        }
                    }
                    else
                    {
                        Reload();
                    }
                }
                catch (Exception ex)
                {
                    APEnvironment.Engine.MessageService.Error(ex.Message);
                }
            }
        }

        /// <summary>
        /// Stores the typed size, or -1 with an error when the text is not a number of at least
        /// 1000.
        /// </summary>
        private void StoreSize(ApplicationObject applicationObject)
        {
            int newValue;
            // "999" or "abc" fail and store -1 with the error shown, "1000" is stored as is, and
            // text beyond int.MaxValue fails TryParse. The error message is filled with the bounds
            // 1000 and int.MaxValue.
            if (int.TryParse(_tbSize.Text, out newValue) && newValue >= 1000)
            {
                applicationObject.SizeForDynamicMemory = newValue;
                _errorProvider.SetError(_tbSize, null);
            }
            else
            {
                applicationObject.SizeForDynamicMemory = -1;
                _errorProvider.SetError(_tbSize,
                    String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrorInvalidMemorySize"),
                    "1000", int.MaxValue.ToString()));
            }
        }

        private void OnDownloadAppInfo_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                try
                {
                    IMetaObject moToReload = GetObjectToModify();
                    if (moToReload != null)
                    {
                        ApplicationObject applicationObject = moToReload.Object as ApplicationObject;
                        if (applicationObject != null)
                        {
                            // The checkbox state is copied directly, so no validation applies to
                            // the flag.
                            applicationObject.DownloadApplicationContent = _checkGenerateAppContent.Checked;
                        }
                        else
                        {
                            Reload();
                        }
                    }
                    else
                    {
                        Reload();
                    }
                }
                catch (Exception ex)
                {
                    APEnvironment.Engine.MessageService.Error(ex.Message);
                }
            }
        }
        #endregion
    }
}
