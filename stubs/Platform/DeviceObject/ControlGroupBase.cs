// Stand-in for the platform's device editor: the base of a group of controls on an editor page
// that edits some connector parameters. An edit runs from BeginEdit to EndEdit, which tells the
// page (OnSettingsChanged) that the settings changed.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class ControlGroupBase : UserControl
    {
        public delegate void SettingsChangedEvent(object sender, EventArgs e);

        public event SettingsChangedEvent OnSettingsChanged;

        private object _editSender;

        public void BeginEdit(object sender, EventArgs e)
        {
            _editSender = sender;
        }

        public void EndEdit()
        {
            object sender = _editSender ?? this;
            _editSender = null;
            if (OnSettingsChanged != null)
                OnSettingsChanged(sender, EventArgs.Empty);
        }
    }
}
