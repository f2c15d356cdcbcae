/*
 * Builds the outstation data-link page by binding each parameter name to an input control and its
 * label through one FormParameterLoader, which then handles reloading, saving and position
 * selection. The constructor always binds the addressing and keep-alive parameters. It binds the
 * four confirmation parameters only when the outstation's own binding does not report a terminal
 * parent; otherwise it hides their group. The parent object's bindings are loaded again on each
 * call to choose the help topic and, after every Reload, whether the IP and port rows are shown.
 */
using CodeBase.DeviceBinding;
using CodeBaseUI.Loader;
using Dnp3.Client.Bindings;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Dnp3.Client.ModulePages
{
    public partial class OutstationDataLinkLayerControl : UserControl, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Created in the constructor; every public method after that goes through it.
        /// </summary>
        private FormParameterLoader _loader = null;
        private DeviceAdapter _deviceAdapter = null;
        private Int32 _projectHandle = 0;
        /// <summary>
        /// Captured once in the constructor; help and visibility checks look up the parent's
        /// bindings by this GUID on each call.
        /// </summary>
        private Guid _parentObjectGuid = Guid.Empty;

        public OutstationDataLinkLayerControl(IDeviceEditorFrame deviceEditorFrame)
        {
            InitializeComponent();

            this._projectHandle = deviceEditorFrame.Editor.ProjectHandle;
            this._parentObjectGuid = deviceEditorFrame.Editor.GetObjectToRead().ParentObjectGuid;

            this._deviceAdapter = new DeviceAdapter();
            // Both binding types are registered so LoadDevices can resolve the parent as a client
            // binding and this object as an outstation binding.
            this._deviceAdapter.AddDeviceBindType(new Type[] { typeof(Dnp3ClientBinding) });
            this._deviceAdapter.AddDeviceBindType(new Type[] { typeof(OutstationBinding) });
            this._loader = new FormParameterLoader(this._deviceAdapter, deviceEditorFrame.Editor, this.errorProvider, 0, false, false);

            this._loader.LoadControl("AddressOutstation", this.destinyControl, this.destinyLabel);
            this._loader.LoadControl("IPAddress", this.ipControl, this.ipLabel);
            this._loader.LoadControl("TcpPort", this.portControl, this.portLabel);
            this._loader.LoadControl("KeepAlive", this.keepAliveControl, this.keepAliveLabel);

            // Only the first binding found for this object is used, and any type other than
            // OutstationBinding gives null, which keeps the confirmation group visible and bound.
            var deviceBindingOffline = this._deviceAdapter.LoadDevices(this._projectHandle, deviceEditorFrame.Editor.ObjectGuid, false).FirstOrDefault() as OutstationBinding;

            if (deviceBindingOffline != null && deviceBindingOffline.VerifyParentIsTerminal())
                this.confirmationMessagesGb.Visible = false;
            else
            {
                this._loader.LoadControl("SendsConfirmedUserDataFrames", this.modeControl, this.modeLabel);
                this._loader.LoadControl("MaximumRetries", this.retriesControl, this.retriesLabel);
                this._loader.LoadControl("ConfirmationTimeout", this.timeoutConfirmationControl, this.timeoutConfirmationLabel);
                this._loader.LoadControl("ConnenctionTimeout", this.timeoutConnectionControl, this.timeoutConnectionLabel);
            }
        }

        public String GetOnlineHelpKeyword()
        {
            return null;
        }

        [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "The return type must be string to match interface implementation.")]
        public String GetOnlineHelpUrl()
        {
            // Any parent that is not a Dnp3ClientBinding, including no parent binding, selects the
            // terminal topic. With a client parent the result is
            // "Veltebex.Hadron.Dnp3.Client.chm::/Data_Link_Layer.htm".
            var deviceBinding = this._deviceAdapter.LoadDevices(this._projectHandle, this._parentObjectGuid, false).FirstOrDefault() as Dnp3ClientBinding;
            // Holds a composite format whose {0} is filled with the help file name.
            String helpFile = String.Empty;

            if (deviceBinding == null)
                helpFile = "{0}::/Data_Link_Layer_In_Terminal.htm";
            else
                helpFile = "{0}::/Data_Link_Layer.htm";

            return String.Format(CultureInfo.InvariantCulture, helpFile, "Veltebex.Hadron.Dnp3.Client.chm");
        }

        public void Reload()
        {
            this._loader.Reload();

            // Runs after the loader reload, so the IP and port visibility follows the parent
            // binding as it stands now. The constructor does not set it.
            this.VerifyVisibilityOfIpAndPort();
        }

        public void Save()
        {
            this._loader.Save(false, false);
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
        public Boolean CanSelectPosition(Int64 position, Int32 length)
        {
            // The length is not passed on; only the start position is checked.
            return this._loader.CanSelect(position);
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
        public void SelectPosition(Int64 position, Int32 length)
        {
            this._loader.Select(position);
        }

        private void VerifyVisibilityOfIpAndPort()
        {
            IDeviceBinding deviceBinding = this._deviceAdapter.LoadDevices(this._projectHandle, this._parentObjectGuid, false).FirstOrDefault();
            // An exact type comparison, so a subclass of Dnp3ClientBinding hides IP and port,
            // although the 'as' cast in GetOnlineHelpUrl still picks the client help topic for it.
            bool visible = deviceBinding != null && deviceBinding.GetType() == typeof(Dnp3ClientBinding);

            this.ipControl.Visible = visible;
            this.ipLabel.Visible = visible;
            this.portControl.Visible = visible;
            this.portLabel.Visible = visible;
        }
    }
}
