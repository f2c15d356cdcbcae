/*
 * Opens the license editing dialog for the device shown on the PLC options page in front. The
 * command is visible only outside context menus, and only while that page is active. It is enabled
 * when the device object's communication address is set and resolved. Enabled and ExecuteBatch
 * each refresh _page through GetPage. Execution gets the online device by the editor's object GUID
 * and shows a LicenseDialog modally over the main frame.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LicenseManagement.GUI;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Commands;


namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    [TypeGuid("{9646D21C-B04E-4EC6-9872-195237C0987A}")]
    public class ShowLicenseDialogCommand : IStandardCommand
    {
        #region IStandardCommand Members

        /// <summary>
        /// Refreshed on every Enabled and ExecuteBatch call, and null when no PLC options page is
        /// in front.
        /// </summary>
        private PLCOptionsPage _page;

        private static readonly string[] BATCH_COMMAND = new string[] { 
            "devicecommunication", 
            "showlicense"
        };

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get { return DeviceCommunicationCommandCategory.COMMUNICATION_CATEGORY; }
        }

        public string Name
        {
            // Name and description are fixed English strings, not localized resources.
            get { return "Edit Licenses..."; }
        }

        public string Description
        {
            get { return "Opens a dialog to edit the licenses."; }
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        public Icon SmallIcon
        {
            // Neither icon size has an image, so both return null.
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public bool Enabled
        {
            get
            {
                if (TryToGetPage())
                {
                    // GetDeviceObject(false) is called twice. The address must be non-null and its
                    // string form must differ from UNRESOLVED_ADDRESS.
                    if (_page.DeviceEditorFrame.GetDeviceObject(false).CommunicationSettings.Address != null
                        && _page.DeviceEditorFrame.GetDeviceObject(false).CommunicationSettings.Address.ToString() != AddressMode.UNRESOLVED_ADDRESS)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // This is the opposite of the echo command's rule: here the command is hidden in
            // context menus and shown elsewhere.
            if (!bContextMenu)
            {
                if (APEnvironment.Engine.Frame.ActiveView is IEditorFrameBase)
                {
                    var view = APEnvironment.Engine.Frame.EditorViewInFront;
                    if (view != null && view.Editor is IEditorFrameBase)
                    {
                        var pg = ((IEditorFrameBase)view.Editor).GetActiveEditorPage();
                        if (pg != null && pg is PLCOptionsPage)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public string[] BatchCommand { get { return BATCH_COMMAND; } }

        public void ExecuteBatch(string[] arguments)
        {
            if (TryToGetPage())
            {
                // The explicit cast throws InvalidCastException if the returned device does not
                // implement IOnlineDevice5.
                var onlineDevice = (IOnlineDevice5)APEnvironment.OnlineMgr.GetOnlineDevice(_page.DeviceEditorFrame.Editor.ObjectGuid);
                LicenseDialog dlg = new LicenseDialog();
                dlg.Initialize(onlineDevice);
                // ShowDialog is modal, blocks until the dialog closes and uses the main frame form
                // as owner. The dialog result is ignored.
                dlg.ShowDialog(APEnvironment.FrameForm);
            }
        }

        #endregion

        private bool TryToGetPage()
        {
            _page = GetPage();
            return _page != null;
        }
		
		/// <summary>
		/// Runs the same checks as IsVisible but returns the page itself. Any exception during the
		/// lookup is swallowed and gives null, so callers treat it as no page being found.
		/// </summary>
		private PLCOptionsPage GetPage()
        {
            PLCOptionsPage pg = null;
            try
            {
                if (APEnvironment.Engine.Frame.ActiveView is IEditorFrameBase)
                {
                    var view = APEnvironment.Engine.Frame.EditorViewInFront;
                    if (view != null && view.Editor is IEditorFrameBase)
                    {
                        var page = ((IEditorFrameBase)view.Editor).GetActiveEditorPage();
                        if (page != null && page is PLCOptionsPage)
                        {
                            // The preceding is check guarantees this as-cast succeeds.
                            pg = page as PLCOptionsPage;
                        }
                    }
                }
            }
            catch { }
            return pg;
        }
    }
}
