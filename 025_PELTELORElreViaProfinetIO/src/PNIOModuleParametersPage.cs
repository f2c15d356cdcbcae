/*
 * Editor page for a head module that shows the module's ident number and slot number read-only and
 * hosts a user-parameter control. register has to run before Reload, because Reload reads the
 * connector through the stored editor. Loading and saving the user parameters go through the
 * control's controller, while the two text boxes are only filled on Reload and are never saved
 * back.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;

namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>
    /// PLCShell Editorpage for pnio-head-modules
    /// </summary>
    [AssociatedOnlineHelpTopic("core.deviceeditorprofinetio.editor.chm::/pnio_parameters_module.htm")]
    public partial class PNIOModuleParametersPage : UserControl, IEditorPageAppearance2
    {
        private IConnectorEditor _editor;

        public PNIOModuleParametersPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the editor for later connector lookups and hands it to the user-parameter
        /// control.
        /// </summary>
        internal void register(IConnectorEditor editor)
        {
            this._editor = editor;
            this._userParameterControl.register(editor);
        }

        /// <summary>
        /// Unregisters through the control's controller; the stored editor reference is left in
        /// place.
        /// </summary>
        internal void unregister(IConnectorEditor editor)
        {
            this._userParameterControl.Controller.Unregister(editor);
        }

        #region IEditorPage Members
        #region Control

        /// <summary>
        /// User parameters are reloaded first. If the connector cannot be found, both text boxes
        /// keep whatever they showed before.
        /// </summary>
        public void Reload()
        {
            this._userParameterControl.Controller.Reload();
            var connector = this._editor.ConnectorEditorFrame.GetConnector(this._editor.ConnectorId, false);
            if (connector != null)
            {
                Module module = ModuleData.LoadModule(connector);
                // The ident number is formatted by FormatUtil, the same helper the scan dialog
                // uses for its ident column.
                this._tbIdentNumber.Text = FormatUtil.CreateIdentNr(module.identNr);
                this._tbSlotNumber.Text = module.slotNumber.ToString();
            }
        }

        /// <summary>
        /// Only the user parameters are saved; the ident and slot boxes are read-only.
        /// </summary>
        public void Save(bool bCommit)
        {
            this._userParameterControl.Controller.Save(bCommit);
        }

        /// <summary>
        /// The windows forms control of the editor page.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Icon of the editor page.
        /// </summary>
        public Icon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// Name of the editor page (Displays on the tab caption
        /// </summary>
        public string PageName
        {
            get { return Strings.PNIOParametersPage_Name; }
        }

        #endregion

        /// <summary>
        /// Fixed key for this page, independent of the localized page name.
        /// </summary>
        public string PageIdentifier
        {
            get { return "PNIOModuleParameters"; }
        }

        #endregion

        /// <summary>
        /// Always reports that the page supports online mode.
        /// </summary>
        public bool HasOnlineMode
        {
            get
            {
                return true;
            }
        }
    }
}
