using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;

namespace Dnp3.Client.ModulePages
{
    /// <summary>
    ///  Application Layer Panel UserControl which contains all UI logic for Dnp3 Application Layer.
    /// </summary>
    public partial class OutstationApplicationLayerControl : UserControl, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Created once in the constructor and shared by Reload, Save and the selection methods, so
        /// every parameter bound below is read and written through this one loader.
        /// </summary>
        private CodeBaseUI.Loader.FormParameterLoader _loader;

        /// <summary>
        /// Initializes a new instance of the <see cref="OutstationApplicationLayerControl"/> class.
        /// </summary>
        /// <param name="deviceEditorFrame">Application Layer UI attributes container.</param>
        public OutstationApplicationLayerControl(IDeviceEditorFrame deviceEditorFrame)
        {
            // Must run before the loader is built, because the controls, labels and errorProvider
            // handed to it are only created inside InitializeComponent.
            InitializeComponent();

            var deviceAdapter = new CodeBase.DeviceBinding.DeviceAdapter();
            // The adapter resolves parameters through the OutstationBinding type registered here.
            deviceAdapter.AddDeviceBindType(typeof(Bindings.OutstationBinding));

            // Validation messages from the loader are shown on this control through errorProvider.
            _loader = new CodeBaseUI.Loader.FormParameterLoader(
                deviceAdapter,
                deviceEditorFrame.Editor,
                errorProvider,
                1,
                false,
                false);

            // Each key must match a parameter name exactly. Numeric fields are bound together with
            // their label, while checkboxes are bound on their own.
            _loader.LoadControl(
                "TimeOutToWaitingForCompleteApplicationLayerResponse",
                timeWaitingControl,
                timeWaitingLabel);

            _loader.LoadControl(
                "SelectCommandTimeOut",
                selectCommandTimeoutControl,
                selectCommandTimeoutLabel);

            _loader.LoadControl(
                "EnableEventDetectionWhenLostCommunication",
                enableEventDetectionWhenLostCommunication);

            _loader.LoadControl(
                "IntegrityPolling",
                integrityPollControl,
                integrityPollLabel);

            _loader.LoadControl(
                "Class1",
                pollClass1Control,
                pollClass1Label);

            _loader.LoadControl(
                "Class2",
                pollClass2Control,
                pollClass2Label);

            _loader.LoadControl(
                "Class3",
                pollClass3Control,
                pollClass3Label);

            _loader.LoadControl(
                "ExecuteIntegrityPollingWhenDeviceRestart",
                execIntePollWhenDeviceRestart);

            _loader.LoadControl(
                "ExecuteIntegrityPollingWhenLocalIINBitGoesToZero",
                execIntePollWhenLocalBitGoesToZero);

            _loader.LoadControl(
                "ExecuteIntegrityPollingWhenDeviceTimeout",
                execIntePollWhenDeviceTimeOut);

            _loader.LoadControl(
                "ExecuteIntegrityPollingOnEventBufferOverflow",
                execIntePollWhenOverflowBitIsTrue);

            _loader.LoadControl(
                "ExecuteIntegrityPollingWhenDeviceBecomesOnline",
                execIntePollWhenDeviceBecomesOnline);

            _loader.LoadControl(
                "ExecuteSynchronizationWhenRequestByDevice",
                execSyncWhenRequestByDevice);

            _loader.LoadControl(
                "ExecuteClassOneTwoOrThreePollingWhenRequestedByDevice",
                execClassPollWhenRequestByDevice);

            _loader.LoadControl(
                "DisableUnsolicitedMessagesWhenOnConnectionWithDevice",
                disableUnsolicitedMessagesWhenOnConnectionWithDevice);

            _loader.LoadControl(
                "EnableUnsolicitedMessagesWhenDeviceStarting",
                enableUnsolicitedMessagesWhenDeviceStarting);

            // Keeps the two unsolicited-message options consistent while the user edits. Reload
            // also calls the check directly, because CheckedChanged fires only when the value
            // actually changes.
            disableUnsolicitedMessagesWhenOnConnectionWithDevice.CheckedChanged += OnAutoReqDisableUnsolCheckedChanged;
        }

        ///<inheritdoc />
        public string GetOnlineHelpKeyword()
        {
            // No keyword is given, so help is resolved only through GetOnlineHelpUrl.
            return null;
        }

        ///<inheritdoc />
        [SuppressMessage(
            "Microsoft.Design",
            "CA1055:UriReturnValuesShouldNotBeStrings",
            Justification = "The return type must be string to match interface implementation.")]
        public string GetOnlineHelpUrl()
        {
            // Produces "<help file>::/Application_Layer.htm", pointing at a topic inside the
            // compiled help file. InvariantCulture keeps the text the same under any UI culture.
            return string.Format(
                System.Globalization.CultureInfo.InvariantCulture,
                "{0}::/Application_Layer.htm",
                "Veltebex.Hadron.Dnp3.Client.chm");
        }

        /// <summary>
        ///  Does a reload action. It will clear all data in the form and load the
        /// plugin data values to them.
        /// </summary>
        public void Reload()
        {
            _loader.Reload();
            // Applied after the loader has restored the stored values, so the enable option
            // reflects the reloaded disable option.
            VerifyEnabledUnsolicitedMessagesWhenDeviceStarting();
        }

        /// <summary>
        ///  Does a save action. It will grab the values in the form and put them in the
        /// plugin data container.
        /// </summary>
        public void Save()
        {
            _loader.Save(false, false);
        }

        /// <summary>
        ///  Check if the position is selectable.
        /// </summary>
        /// <param name="position">The position where its supposed to be marked or is marked.</param>
        /// <param name="length">The length of this mark and so the length of the message from the position.</param>
        /// <returns>True if this position is selectable.</returns>
        [SuppressMessage(
            "Microsoft.Usage",
            "CA1801:ReviewUnusedParameters",
            Justification = "The parameter is being used to represent a method signature.")]
        public bool CanSelectPosition(long position, int length)
        {
            // Only the position is checked; length is ignored.
            return _loader.CanSelect(position);
        }

        /// <summary>
        ///  Select the object with the exact position and length.
        /// </summary>
        /// <param name="position">The position where its supposed to be marked or is marked.</param>
        /// <param name="length">The length of this mark and so the length of the message from the position.</param>
        [SuppressMessage(
            "Microsoft.Usage",
            "CA1801:ReviewUnusedParameters",
            Justification = "The parameter is being used to represent a method signature.")]
        public void SelectPosition(long position, int length)
        {
            _loader.Select(position);
        }

        /// <summary>
        ///  Verify the 'enable unsolicited messages when device starting' checkBox State.
        /// </summary>
        private void VerifyEnabledUnsolicitedMessagesWhenDeviceStarting()
        {
            // The two options exclude each other. While disable-on-connection is checked,
            // enable-on-start is forced off and locked.
            if (disableUnsolicitedMessagesWhenOnConnectionWithDevice.Checked)
            {
                // Cleared before it is disabled, so the next Save stores false for it.
                enableUnsolicitedMessagesWhenDeviceStarting.Checked = false;
                enableUnsolicitedMessagesWhenDeviceStarting.Enabled = false;
            }
            else
            {
                // Unchecking the disable option only unlocks the box; it does not restore its
                // earlier checked state.
                enableUnsolicitedMessagesWhenDeviceStarting.Enabled = true;
            }
        }

        /// <summary>
        ///  Event handler to execute CheckedChanged events.
        /// </summary>
        private void OnAutoReqDisableUnsolCheckedChanged(object sender, EventArgs e)
        {
            VerifyEnabledUnsolicitedMessagesWhenDeviceStarting();
        }
    }
}
