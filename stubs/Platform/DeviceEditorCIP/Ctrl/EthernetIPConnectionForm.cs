// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Ctrl
{
    public class EthernetIPConnectionForm
    {
        public EthernetIPConnectionForm()
        {
        }
        public bool IsOnline { get; set; }

        public object GetForm()
        {
            throw new NotImplementedException();
        }

        public DialogResult ShowDialog()
        {
            throw new NotImplementedException();
        }

        public void SetForm(object itemData, CIPTargetEditorBase editor, List<object> eIPconnections)
        {
            throw new NotImplementedException();
        }
    }
}
