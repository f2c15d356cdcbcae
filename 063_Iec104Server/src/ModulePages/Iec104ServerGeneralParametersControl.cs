namespace Iec104.Server.ModulePages
{
    using CodeBase.DeviceBinding;
    using CodeBaseUI.Loader;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.DeviceEditor;
    using Iec104.Server.Bindings;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Windows.Forms;

    /// <summary>
    /// IEC 104 server general parameters control
    /// </summary>
    public partial class Iec104ServerGeneralParametersControl : UserControl, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Parameter loader for the device binding.
        /// </summary>
        private FormParameterLoader _loader;

        /// <summary>
        /// Initializes a new instance of the <see cref="Iec104ServerGeneralParametersControl"/> class.
        /// </summary>
        /// <param name="deviceEditorFrame">The device editor frame.</param>
        public Iec104ServerGeneralParametersControl(IDeviceEditorFrame deviceEditorFrame)
        {
            InitializeComponent();

            // Loader initialization
            DeviceAdapter deviceAdapter = new DeviceAdapter();
            // Only Iec104ServerBinding is registered, so "TcpPort" and "ConnectionMode" below must
            // be parameter names of that binding.
            deviceAdapter.AddDeviceBindType(typeof(Iec104ServerBinding));
            _loader = new FormParameterLoader(
                deviceAdapter,
                deviceEditorFrame.Editor,
                null);

            // Network Settings
            _loader.LoadControl("TcpPort", tcpPortNud, tcpPortLabel);
            // Loading the combo may raise SelectedValueChanged, which sets tcpPortNud.Enabled.
            // tcpPortNud already exists from InitializeComponent.
            _loader.LoadControl("ConnectionMode", connectionModeCombo, connectionModeLabel);
        }

        /// <summary>
        /// Relaods this instance.
        /// </summary>
        public void Reload()
        {
            // Refreshes both loaded controls from the device parameters.
            _loader.Reload();
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        public void Save()
        {
            _loader.Save(false, false);
        }

        /// <summary>
        /// Determines whether this instance can select the position.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="length">The length.</param>
        /// <returns>Whether this instance can select the position</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
        public bool CanSelectPosition(long position, int length)
        {
            // Only the start position is checked. The length is accepted to match the page's
            // signature.
            return _loader.CanSelect(position);
        }

        /// <summary>
        /// Selects the position.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="length">The length.</param>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
        public void SelectPosition(long position, int length)
        {
            // Selection goes by start position only. The length is not passed on.
            _loader.Select(position);
        }

        /// <summary>
        /// Gets the online help keyword.
        /// </summary>
        /// <returns>The online help keyword.</returns>
        public string GetOnlineHelpKeyword()
        {
            // No keyword is given, and help is located through GetOnlineHelpUrl instead.
            return null;
        }

        /// <summary>
        /// Gets the online help URL.
        /// </summary>
        /// <returns>The online help URL.</returns>
        [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "The return type must be string to match interface implementation.")]
        public string GetOnlineHelpUrl()
        {
            // Produces the help file name followed by "::/General_Parameters.htm", the topic path
            // inside that help file.
            return string.Format(
                CultureInfo.InvariantCulture,
                "{0}::/General_Parameters.htm", "Veltebex.Hadron.Iec104.Server.chm");
        }

        /// <summary>
        /// Called when the selected value of <see cref="connectionModeCombo"/> changed.
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="e">The event args</param>
        private void OnSelectedValueChanged(object sender, EventArgs e)
        {
            // The port field is enabled only when a mode is selected and that mode is not Port.
            // With no selection it is disabled. The comparison relies on the Port enum's hash code
            // equalling its integer value, as it does for int-backed enums. Convert.ToInt32 throws
            // if the selected value is not numeric.
            tcpPortNud.Enabled = connectionModeCombo.SelectedValue != null && Convert.ToInt32(connectionModeCombo.SelectedValue, CultureInfo.InvariantCulture) != Iec104ConnectionMode.Port.GetHashCode();
        }
    }
}
