namespace Dnp3.Client.ModulePages
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.DeviceEditor;

    using CodeBase.DeviceBinding;

    using CodeBaseUI.Loader;

    using Strings = Dnp3.Client.Strings;

    /// <summary>
    /// TerminalGeneralParametersControl class.
    /// </summary>
    public partial class TerminalGeneralParametersControl : UserControl, IHasAssociatedOnlineHelpTopic
    {
        private FormParameterLoader _loader;

        /// <summary>
        /// Initializes a new instance of the <see cref="TerminalGeneralParametersControl" /> class.
        /// </summary>
        /// <param name="deviceEditorFrame">The device editor frame.</param>
        public TerminalGeneralParametersControl(IDeviceEditorFrame deviceEditorFrame)
        {
            // This must run first: the loader calls below use controls that exist only after
            // InitializeComponent.
            this.InitializeComponent();

            // The adapter is registered with the TerminalBinding type only.
            var adapter = new DeviceAdapter();
            adapter.AddDeviceBindType(typeof(Bindings.TerminalBinding));

            this._loader = new FormParameterLoader(adapter, deviceEditorFrame.Editor, this.errorProvider);
            this._loader.LoadControl("IPAddress", this.clientAddressControl, this.clientAddressLabel);
            this._loader.LoadControl("TcpPort", this.portNud, this.portLabel);
            this._loader.LoadControl("SendsConfirmedUserDataFrames", this.modeControl, this.modeLabel);
            this._loader.LoadControl("MaximumRetries", this.retriesNud, this.retriesLabel);
            // The mode handler is attached only after every control is loaded, so loading never
            // triggers it. Reload sets the enabled state itself.
            this._loader.LoadControl("ConfirmationTimeout", this.timeOutNud, this.timeOutLabel);

            // assign other events
            this.modeControl.SelectedIndexChanged += this.OnModeControlSelectedIndexChanged;
        }

        /// <summary>
        /// Gets the online help keyword that corresponds to the current help context.
        /// </summary>
        /// <returns>Always null.</returns>
        public string GetOnlineHelpKeyword()
        {
            // No keyword is given; the help topic is found through GetOnlineHelpUrl.
            return null;
        }

        /// <summary>
        /// Gets the online help url that corresponds to the current help context.
        /// </summary>
        /// <returns>The Url of the topic.</returns>
        [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "The return type must be string to match interface implementation.")]
        public string GetOnlineHelpUrl()
        {
            // The result has the form file::/topic.htm, which addresses one topic inside a
            // compiled help file.
            return string.Format(CultureInfo.InvariantCulture, "{0}::/Terminal_General_Parameters.htm", "Veltebex.Hadron.Dnp3.Client.chm");
        }

        /// <summary>
        /// Reload the parameters.
        /// </summary>
        public void Reload()
        {
            // Load the values before the enabled check, because that check reads the freshly
            // loaded mode.
            this._loader.Reload();
            this.VerifyEnabledConfirmationMessages();
        }

        /// <summary>
        /// Save the parameters.
        /// </summary>
        public void Save()
        {
            this._loader.Save();
        }

        /// <summary>
        /// Verifies if a range of edit element can be selected.
        /// </summary>
        /// <param name="position">The position to select.</param>
        /// <param name="length">The length to select.</param>
        /// <returns>True if this editor page handled the Mark message.</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
        public bool CanSelectPosition(long position, int length)
        {
            // Only the position is passed on to the loader.
            return this._loader.CanSelect(position);
        }

        /// <summary>
        /// Selects a range of edit element.
        /// </summary>
        /// <param name="position">The position to select.</param>
        /// <param name="length">The length to select.</param>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
        public void SelectPosition(long position, int length)
        {
            this._loader.Select(position);
        }

        /// <summary>
        /// Triggers when the user changes the value of mode control.
        /// </summary>
        /// <param name="sender">The object who triggered this event.</param>
        /// <param name="e">The arguments.</param>
        private void OnModeControlSelectedIndexChanged(object sender, EventArgs e)
        {
            this.VerifyEnabledConfirmationMessages();
        }

        /// <summary>
        /// Verifies the enabled status of confirmations masseges controls.
        /// </summary>
        private void VerifyEnabledConfirmationMessages()
        {
            // Retries and timeout stay editable for every mode except Never. With no selection,
            // SelectedValue is null and Convert.ToInt32 gives 0.
            bool enabled = Convert.ToInt32(this.modeControl.SelectedValue, CultureInfo.InvariantCulture) != Bindings.Dnp3ConfirmationMode.Never.GetHashCode();

            // Each label is switched together with its control so that they never disagree.
            this.retriesNud.Enabled = enabled;
            this.retriesLabel.Enabled = enabled;

            this.timeOutNud.Enabled = enabled;
            this.timeOutLabel.Enabled = enabled;
        }
    }
}
