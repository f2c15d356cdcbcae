/*
 * Sends an echo service request to the device network node selected on the current communication
 * page. The page comes from CommPageHelper.GetComPage on each Enabled check and each ExecuteBatch
 * call, and the result is stored in _compage, so the field holds whatever the most recent lookup
 * returned. Visibility is tested separately: the command appears only in context menus, and only
 * when the front editor's active page is a device communication editor. It takes no batch
 * arguments.
 */
using System;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.LicenseManagement.GUI;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Online;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    [TypeGuid("{A3E5A0D0-32D6-49DE-8823-2AEC8E7F1A24}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_send_echo_service.htm")]
    public class SendEchoServiceCommand : IStandardCommand
    {
        #region IStandardCommand Members

        /// <summary>
        /// Overwritten by every TryToGetComPage call and may be null after a failed lookup, so read
        /// it only after that call returns true.
        /// </summary>
        CommunicationPage _compage;
        /// <summary>
        /// Returned as-is by BatchCommand as the two-part batch name: group, then verb.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "devicecommunication",
            "send_echo_service" };

        public string[] CreateBatchArguments()
        {
            // The command needs no arguments, so an empty array is returned instead of null.
            return new string[0];
        }

        public void AddedToUI()
        {
        }

        public string[] BatchCommand { get { return BATCH_COMMAND; } }

        public Guid Category
        {
            get { return DeviceCommunicationCommandCategory.COMMUNICATION_CATEGORY; }
        }

        public string Name
        {
            get { return Strings.Command_SendEchoService_Name; }
        }

        public string Description
        {
            // Description, and through it ToolTipText, resolve to the localized name.
            get { return Name; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // With bContextMenu false the command is hidden, so it never appears in the main menu
            // or toolbar.
            if (bContextMenu)
            {
                // Each check guards the cast that follows it: the active view, the editor view in
                // front and that editor's active page must all match before the page type is
                // tested.
                if (APEnvironment.Engine.Frame.ActiveView is IEditorFrameBase)
                {
                    var view = APEnvironment.Engine.Frame.EditorViewInFront;
                    if (view != null && view.Editor is IEditorFrameBase)
                    {
                        var pg = ((IEditorFrameBase)view.Editor).GetActiveEditorPage();
                        if (pg != null && pg is IDeviceCommunicationEditor)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool Enabled
        {
            get
            {
                if (TryToGetComPage())
                {
                    DeviceNetworkNode dnn = _compage.SelectedNetworkNode as DeviceNetworkNode;
                    // The as-cast gives null for any node that is not a DeviceNetworkNode, which
                    // keeps the command disabled. A running scan or a missing address also
                    // disables it, as does an address whose string equals UNRESOLVED_ADDRESS.
                    if (dnn != null && !_compage.IsScanInProgress(null) && dnn.DeviceAddress != null && dnn.DeviceAddress.ToString() != AddressMode.UNRESOLVED_ADDRESS)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
            // The page is looked up again here, so the call goes to the page that is current at
            // this moment. Nothing happens if no page is found, and the Enabled conditions are not
            // checked again.
            if (TryToGetComPage())
            {
                _compage.SendEchoService();
            }
        }

        public Icon LargeIcon
        {
            // Large and small icons are the same image.
            get { return SmallIcon; }
        }

        public void RemovedFromUI()
        {
        }

        public Icon SmallIcon
        {
            get { return Strings.IconSendEcho; }
        }

        public string ToolTipText
        {
            get { return Description; }
        }

        #endregion

        private bool TryToGetComPage()
        {
            _compage = CommPageHelper.GetComPage();
            return _compage != null;
        }
    }
}
