/*
 * Hosts one numeric field for the "AddressMaster" parameter and routes loading, saving and
 * selection through a single parameter loader. The constructor builds the layout, registers the
 * client binding type on a new device adapter, creates the loader over the frame's editor and then
 * pairs the field with the parameter key. After that, Reload, Save, CanSelectPosition and
 * SelectPosition only forward to the loader.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using CodeBase.DeviceBinding;
using CodeBaseUI.Loader;
using Dnp3.Client.Bindings;

namespace Dnp3.Client.ModulePages
{
    public partial class DnpClientGeneralParametersControl : UserControl, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Created once in the constructor and never replaced; Reload, Save and the selection
        /// methods all depend on it.
        /// </summary>
        private FormParameterLoader _loader;

        public DnpClientGeneralParametersControl(IDeviceEditorFrame deviceEditorFrame)
        {
            InitializeComponent();

            var deviceAdapter = new DeviceAdapter();
            deviceAdapter.AddDeviceBindType(typeof(Dnp3ClientBinding));

            _loader = new FormParameterLoader(deviceAdapter, deviceEditorFrame.Editor);

            // Pairs the numeric box and its label with the parameter key in the loader; this needs
            // the loader built on the line above.
            _loader.LoadControl("AddressMaster", sourceAddressNud, sourceAddressLabel);
        }

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings",
            Justification = "The return type must be string to match interface implementation.")]
        public string GetOnlineHelpUrl()
        {
            // Builds a compiled-help path of the form file::/topic that points at the general
            // parameters topic; the invariant culture keeps the formatting independent of the
            // user's locale.
            return string.Format(CultureInfo.InvariantCulture, "{0}::/General_Parameters.htm",
                "Veltebex.Hadron.Dnp3.Client.chm");
        }

        public void Reload()
        {
            _loader.Reload();
        }

        public void Save()
        {
            _loader.Save();
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters",
            Justification = "The parameter is being used to represent a method signature.")]
        public bool CanSelectPosition(long position, int length)
        {
            // Only the position reaches the loader, so the loader alone decides whether that spot
            // can be selected.
            return _loader.CanSelect(position);
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters",
            Justification = "The parameter is being used to represent a method signature.")]
        public void SelectPosition(long position, int length)
        {
            _loader.Select(position);
        }
    }
}
