/*
 * Wraps a UserParameterControl as an editor page for a submodule's parameter records. register
 * hands the editor to the control; unregister, Reload and Save go to the control's Controller. The
 * page itself holds no editor and no data, so every call is passed on.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;

namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>
    /// Editor page of a submodule of a PROFINET device: its parameter records in the record data
    /// editor (as <see cref="PNIOModuleParametersPage"/> shows them for a module).
    /// </summary>
    public class PNIOSubmoduleParametersPage : UserControl, IEditorPageAppearance2
    {
        private readonly UserParameterControl _userParameterControl = new UserParameterControl();

        public PNIOSubmoduleParametersPage()
        {
            _userParameterControl.Dock = DockStyle.Fill;
            Controls.Add(_userParameterControl);
        }

        internal UserParameterControl UserParameterControl
        {
            get { return _userParameterControl; }
        }

        internal void register(IConnectorEditor editor)
        {
            _userParameterControl.register(editor);
        }

        internal void unregister(IConnectorEditor editor)
        {
            // Unregistering goes through the Controller, while registering goes to the control
            // itself.
            _userParameterControl.Controller.Unregister(editor);
        }

        public void Reload()
        {
            _userParameterControl.Controller.Reload();
        }

        public void Save(bool bCommit)
        {
            // bCommit is passed on unchanged; the page keeps no state of its own.
            _userParameterControl.Controller.Save(bCommit);
        }

        public Control Control
        {
            get { return this; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public string PageName
        {
            get { return Strings.PNIOParametersPage_Name; }
        }

        public string PageIdentifier
        {
            get { return "PNIOSubmoduleParameters"; }
        }
    }
}
