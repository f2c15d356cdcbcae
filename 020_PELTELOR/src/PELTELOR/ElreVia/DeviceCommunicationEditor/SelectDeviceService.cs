/*
 * Exposes the online device selection dialog through three versions of the service interface. Each
 * variant creates a new modal dialog owned by the given window. On OK, it copies the selected
 * gateway, device address or target description, and device identification into its out
 * parameters. Any other result sets all three to null, so callers detect cancellation by checking
 * for null. InvokeWithFilter also hands the identification to match, the gateway to use and the
 * two flags to the dialog's constructor.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    [AssociatedOnlineHelpTopic(@"elrevia.chm::/_cds_edt_device_communication_settings.htm")]
    [AssociatedOnlineHelpTopic(@"core.deviceeditor.editor.chm::/communication_settings.htm")]
    [TypeGuid("{110AA1D5-DB85-45c6-845C-7D275A03876F}")]
    public class SelectDeviceService : ISelectDeviceService3, ISelectDeviceService2, ISelectDeviceService
    {
        #region ISelectDeviceService Members
        /// <summary>
        /// Returns a device address; this is the only variant that does not return a target
        /// description.
        /// </summary>
        public void Invoke(IWin32Window window, out string stGateway, out IDeviceAddress address, out IDeviceIdentification deviceIdent)
        {
            SelectOnlineDeviceDialog dlg = new SelectOnlineDeviceDialog();

            // Blocks until the dialog closes; only DialogResult.OK counts as a selection.
            DialogResult result = dlg.ShowDialog(window);

            if (result == DialogResult.OK)
            {
                stGateway = dlg.GetSelectedGateway;
                address = dlg.GetSelectedDeviceAddress;
                deviceIdent = dlg.GetSelectedDeviceIdent;
            }
            else
            {
                stGateway = null;
                address = null;
                deviceIdent = null;
            }
        }

        #endregion

        #region ISelectDeviceService2 Members

        /// <summary>
        /// Same flow as the address-based Invoke, but yields the selected target description
        /// instead of an address.
        /// </summary>
        public void Invoke(IWin32Window window, out string stGateway, out ITargetDescription2 targetDesc, out IDeviceIdentification deviceIdent)
        {
            SelectOnlineDeviceDialog dlg = new SelectOnlineDeviceDialog();

            DialogResult result = dlg.ShowDialog(window);

            if (result == DialogResult.OK)
            {
                stGateway = dlg.GetSelectedGateway;
                targetDesc = dlg.GetSelectedTargetDesc;
                deviceIdent = dlg.GetSelectedDeviceIdent;
            }
            else
            {
                stGateway = null;
                targetDesc = null;
                deviceIdent = null;
            }
        }

        #endregion

        #region ISelectDeviceService3 Members

        /// <summary>
        /// Invoke device selection dialog with additional filter of matching devices
        /// </summary>
        /// <param name="devidToMatch">device type required for selection</param>
        /// <param name="gwToUse">selected gateway, empty or since OnlineUi 3.5.8 "(multiple connections)"</param>
        /// <param name="bIsSimpleComMode">check for simple communication mode?</param>
        /// <param name="bFilterByTargetID">filter result by target ID (if contained in devid)?</param>
        public void InvokeWithFilter(IWin32Window window, out string stGateway, out ITargetDescription2 targetDesc, out IDeviceIdentification deviceIdent, IDeviceIdentification devidToMatch, IGateway gwToUse, bool bIsSimpleComMode, bool bFilterByTargetID)
        {
            // The filter arguments go straight to the dialog; this method does not check them
            // itself.
            SelectOnlineDeviceDialog dlg = new SelectOnlineDeviceDialog(devidToMatch, gwToUse, bIsSimpleComMode, bFilterByTargetID);

            DialogResult result = dlg.ShowDialog(window);

            if (result == DialogResult.OK)
            {
                stGateway = dlg.GetSelectedGateway;
                targetDesc = dlg.GetSelectedTargetDesc;
                deviceIdent = dlg.GetSelectedDeviceIdent;
            }
            else
            {
                stGateway = null;
                targetDesc = null;
                deviceIdent = null;
            }
        }
        #endregion
    }
}
