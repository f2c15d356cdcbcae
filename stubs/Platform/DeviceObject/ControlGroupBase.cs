// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public class ControlGroupBase : System.Windows.Forms.Control
    {
        protected virtual void Dispose(bool disposing) { }

        public object OnSettingsChanged { get; set; }

        public int TabIndex { get; set; }

        public System.Windows.Forms.AnchorStyles Anchor { get; set; }

        public void EndEdit()
        {
            throw new System.NotImplementedException();
        }

        public void BeginEdit(object sender, System.EventArgs e)
        {
            throw new System.NotImplementedException();
        }
        public class SettingsChangedEvent
        {
            public SettingsChangedEvent(System.EventHandler bootpctrl_OnSettingsChanged)
            {
            }
        }
        public string Name { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.IControls Controls { get; set; }

        public System.Windows.Forms.AutoScaleMode AutoScaleMode { get; set; }

        public void ResumeLayout(bool arg0)
        {
            throw new System.NotImplementedException();
        }

        public void SuspendLayout()
        {
            throw new System.NotImplementedException();
        }

        public void PerformLayout()
        {
            throw new System.NotImplementedException();
        }
    }
}
