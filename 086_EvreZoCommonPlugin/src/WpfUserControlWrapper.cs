using System;
using System.Drawing;
using System.Windows.Controls;

namespace EvreZo.Common.Plugin
{
    /// <summary>
    /// A WPF user control as an editor page: its icon, name and identifier, whether it has an
    /// online mode, and whether it is hidden (the control is collapsed then).
    /// </summary>
    public class WpfUserControlWrapper : IWpfUserControlWrapper
    {
        private UserControl wpfUserControl;

        public WpfUserControlWrapper(UserControl wpfUserControl, Icon icon, string pageName, string pageIdentifier, bool hasOnlineMode)
        {
            this.wpfUserControl = wpfUserControl;
            Icon = icon;
            PageName = pageName;
            PageIdentifier = pageIdentifier;
            HasOnlineMode = hasOnlineMode;
        }

        public UserControl WpfUserControl
        {
            get { return wpfUserControl; }
        }

        public Icon Icon { get; private set; }

        public string PageName { get; private set; }

        public string PageIdentifier { get; private set; }

        public bool HasOnlineMode { get; private set; }

        public bool IsHidden
        {
            set
            {
                if (wpfUserControl != null)
                    wpfUserControl.Visibility = value ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
            }
        }

        public void Dispose()
        {
            wpfUserControl = null;
        }
    }
}
