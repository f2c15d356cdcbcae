// A WPF user control of the drive tool with what the frame shows of it: its name, identifier and
// icon.
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;

namespace EvreZo.Inverter.BrilaVia.View
{
    public class WpfUCWrapper : IWpfUserControlWrapper
    {
        private readonly object wpfUserControl;
        private readonly Icon icon;
        private readonly string pageName;
        private readonly string pageIdentifier;

        public WpfUCWrapper(object wpfUserControl, Icon icon, string pageName, string pageIdentifier)
        {
            this.wpfUserControl = wpfUserControl;
            this.icon = icon;
            this.pageName = pageName;
            this.pageIdentifier = pageIdentifier;
        }

        public event EventHandler OnRequestRefresh;

        public bool IsHidden { get; set; }

        public bool HasOnlineMode => false;

        public string PageIdentifier => pageIdentifier;

        public string PageName => pageName;

        public Icon Icon => icon;

        public object WpfUserControl => wpfUserControl;

        /// <summary>Asks the host to show the control anew.</summary>
        public void RequestRefresh()
        {
            OnRequestRefresh?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            (wpfUserControl as IDisposable)?.Dispose();
        }
    }
}
