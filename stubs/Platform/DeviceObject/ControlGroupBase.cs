// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class ControlGroupBase : Control
    {
        protected virtual void Dispose(bool disposing) { }

        public object OnSettingsChanged { get; set; }

        public int TabIndex { get; set; }

        public AnchorStyles Anchor { get; set; }

        public void EndEdit()
        {
            throw new NotImplementedException();
        }

        public void BeginEdit(object sender, EventArgs e)
        {
            throw new NotImplementedException();
        }
        public class SettingsChangedEvent
        {
            public SettingsChangedEvent(EventHandler bootpctrl_OnSettingsChanged)
            {
            }
        }
        public string Name { get; set; }

        public IControls Controls { get; set; }

        public AutoScaleMode AutoScaleMode { get; set; }

        public void ResumeLayout(bool arg0)
        {
            throw new NotImplementedException();
        }

        public void SuspendLayout()
        {
            throw new NotImplementedException();
        }

        public void PerformLayout()
        {
            throw new NotImplementedException();
        }
    }
}
