// Stand-in for the platform's PLC shell page of the device communication editor: a command line
// whose commands go to the shell service of the online device of the editor's device object, each
// answer shown below the command.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public class PLCShellPage : UserControl, IEditorPage
    {
        private readonly TextBox _output = new TextBox();
        private readonly TextBox _input = new TextBox();
        private ICommunicationEditor _editor;

        public PLCShellPage()
        {
            _output.Multiline = true;
            _output.ReadOnly = true;
            _output.ScrollBars = ScrollBars.Vertical;
            _output.Dock = DockStyle.Fill;
            _input.Dock = DockStyle.Bottom;
            _input.KeyDown += (sender, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                {
                    _output.AppendText(Execute(_input.Text) + Environment.NewLine);
                    _input.Clear();
                }
            };
            Controls.Add(_output);
            Controls.Add(_input);
        }

        public void Initialize(ICommunicationEditor editor)
        {
            _editor = editor;
        }

        /// <summary>Runs a shell command on the device and gives its answer (or why there is none).</summary>
        public string Execute(string stCommand)
        {
            IDeviceObject device = _editor == null || _editor.DeviceEditorFrame == null ? null : _editor.DeviceEditorFrame.GetDeviceObject(false);
            IOnlineDevice7 online = device == null ? null : SystemInstances.OnlineMgr.GetOnlineDevice(device.MetaObject.ObjectGuid) as IOnlineDevice7;
            if (online == null)
                return "No online device.";
            try
            {
                IPLCShellServiceHandler handler = online.CreatePLCShellServiceHandler();
                return handler.EndExecuteShellCommand(handler.BeginExecuteShellCommand(null, null, stCommand));
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public string PageName
        {
            get { return "PLC shell"; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }
    }
}
