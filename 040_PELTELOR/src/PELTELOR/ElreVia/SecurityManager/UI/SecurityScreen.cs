/*
 * Hosts the user tab, a CyberTabUser, on a single-page tab control and presents it to the
 * environment as a view. The view members return fixed values: the screen docks in the document
 * area or floats, its icons come from UIHelper's shared cache, and it takes part in no standard
 * commands.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.SecurityManager.UI
{
    /// <summary>
    /// The security screen: a view with the user's tab (profiles, their certificates and the
    /// security levels they enforce).
    /// </summary>
    public class SecurityScreen : UserControl, IView
    {
        private readonly TabControl _tabs = new TabControl();

        /// <summary>
        /// Created with the screen and kept for its whole life; UserTab hands out this same
        /// instance.
        /// </summary>
        private readonly CyberTabUser _tabUser = new CyberTabUser();

        public SecurityScreen()
        {
            var page = new TabPage(Resources.SecurityScreen_TabUser);
            _tabUser.Dock = DockStyle.Fill;
            page.Controls.Add(_tabUser);
            _tabs.TabPages.Add(page);
            _tabs.Dock = DockStyle.Fill;
            Controls.Add(_tabs);
        }

        /// <summary>The user's tab.</summary>
        internal CyberTabUser UserTab
        {
            get { return _tabUser; }
        }

        public Control Control
        {
            get { return this; }
        }

        public Control[] Panes
        {
            // A new array on every read, always holding just the tab control.
            get { return new Control[] { _tabs }; }
        }

        public string Caption
        {
            get { return Resources.SecurityScreenName; }
        }

        public string Description
        {
            get { return Resources.SecurityScreenDescription; }
        }

        public Icon SmallIcon
        {
            get { return UIHelper.ICON_SECURITY_SCREEN; }
        }

        public Icon LargeIcon
        {
            // The same Icon object as SmallIcon, since UIHelper caches it.
            get { return SmallIcon; }
        }

        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.PositionDocument; }
        }

        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.PositionDocument | DockingPosition.Floating; }
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Reports every command as unavailable, in line with ExecuteStandardCommand, which
            // does nothing.
            return false;
        }
    }
}
