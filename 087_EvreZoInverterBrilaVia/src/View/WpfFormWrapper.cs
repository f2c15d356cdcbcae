// The platform view (a Windows Forms control) that hosts a WPF user control of the drive tool.
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using PELTELOR.ElreVia.Core.Views;

namespace EvreZo.Inverter.BrilaVia.View
{
    public class WpfFormWrapper : UserControl, IView
    {
        private readonly WpfUCWrapper wpfUcWrapper;
        private ElementHost host;

        public WpfFormWrapper(WpfUCWrapper wpfUcWrapper)
        {
            this.wpfUcWrapper = wpfUcWrapper;
            Name = wpfUcWrapper.PageIdentifier;
            Text = wpfUcWrapper.PageName;
        }

        /// <summary>The WPF control is hosted once the window exists.</summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (host == null)
            {
                host = new ElementHost();
                host.Dock = DockStyle.Fill;
                host.Child = (System.Windows.UIElement)wpfUcWrapper.WpfUserControl;
                Controls.Add(host);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                wpfUcWrapper.Dispose();
            }
            base.Dispose(disposing);
        }

        public Control Control => this;

        public Control[] Panes => new Control[0];

        public string Caption => wpfUcWrapper.PageName;

        public string Description => wpfUcWrapper.PageName;

        public Icon SmallIcon => wpfUcWrapper.Icon;

        public Icon LargeIcon => wpfUcWrapper.Icon;

        public DockingPosition DefaultDockingPosition => DockingPosition.Document;

        public DockingPosition PossibleDockingPositions => DockingPosition.Document | DockingPosition.Floating;

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }
    }
}
