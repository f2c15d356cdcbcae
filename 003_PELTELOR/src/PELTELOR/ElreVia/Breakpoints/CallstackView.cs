/*
 * Shows the active application's call stack in a two-column list, with one row per entry. The
 * constructor subscribes to the breakpoint manager's CurrentStatementChanged event and fills the
 * list once. Every later change rebuilds the list through Fill. Dispose removes the handler, so
 * the long-lived manager stops holding on to the control. Fill always clears first, so the list
 * stays empty while no application is active or logged in, or while it has no call stack.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Breakpoints
{
    /// <summary>
    /// The view of the call stack of the active application: one row per entry (POU area and
    /// offset, instance area and offset), read anew whenever the current statement changes.
    /// </summary>
    public class CallstackView : UserControl, IView
    {
        /// <summary>
        /// The only child control, filling the view, and also the store of the rows; each item's
        /// Tag keeps the ICallStackEntry it was built from.
        /// </summary>
        private readonly ListView _listView;

        public CallstackView()
        {
            _listView = new ListView { Dock = DockStyle.Fill, View = System.Windows.Forms.View.Details, FullRowSelect = true };
            _listView.Columns.Add("POU", 160);
            _listView.Columns.Add("Instance", 160);
            Controls.Add(_listView);
            // The handler ties this control to the manager's lifetime until Dispose detaches it.
            APEnvironment.BPMgr.CurrentStatementChanged += OnCurrentStatementChanged;
            // Fills at creation, so the view shows the current stack without waiting for the first
            // change.
            Fill();
        }

        /// <summary>
        /// Fill replaces every item on each statement change, so item references taken from here go
        /// stale after the next change.
        /// </summary>
        internal ListView.ListViewItemCollection Items
        {
            get { return _listView.Items; }
        }

        private void OnCurrentStatementChanged(object sender, EventArgs e)
        {
            Fill();
        }

        private void Fill()
        {
            // Clearing before the checks means an early return leaves an empty list rather than
            // the previous stack.
            _listView.Items.Clear();
            Guid appGuid = Common.ActiveApplicationGuid;
            // Guid.Empty stands for no active application; GetApplication is then not called at
            // all.
            IOnlineApplication application = appGuid != Guid.Empty ? APEnvironment.OnlineMgr.GetApplication(appGuid) : null;
            if (application == null || !application.IsLoggedIn || application.CallStack == null)
                return;
            foreach (ICallStackEntry entry in application.CallStack)
            {
                // Each location becomes "Area:Offset", e.g. area 3 and offset 120 give "3:120"; a
                // null location gives an empty cell so both columns stay aligned.
                _listView.Items.Add(new ListViewItem(new[] {
                    entry.LocationPOU != null ? string.Format("{0}:{1}", entry.LocationPOU.Area, entry.LocationPOU.Offset) : string.Empty,
                    entry.LocationInstance != null ? string.Format("{0}:{1}", entry.LocationInstance.Area, entry.LocationInstance.Offset) : string.Empty }) { Tag = entry });
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The handler is removed only on an explicit Dispose, not when called from a
            // finalizer.
            if (disposing)
                APEnvironment.BPMgr.CurrentStatementChanged -= OnCurrentStatementChanged;
            base.Dispose(disposing);
        }

        #region IView Members

        public Control Control
        {
            get { return this; }
        }

        public Control[] Panes
        {
            get { return null; }
        }

        public string Caption
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CallstackViewFactoryDescription"); }
        }

        public string Description
        {
            get { return Caption; }
        }

        public Icon SmallIcon
        {
            // The icon is an embedded resource named by its full manifest name, resolved against
            // the assembly of this type.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Breakpoints.Resources.CallstackViewSmall.ico"); }
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.Bottom; }
        }

        public DockingPosition PossibleDockingPositions
        {
            // The view may dock on any side or float; Bottom is only its default.
            get { return DockingPosition.Bottom | DockingPosition.Top | DockingPosition.Left | DockingPosition.Right | DockingPosition.Floating; }
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        /// <summary>
        /// Reports every standard command as unavailable, matching the empty ExecuteStandardCommand
        /// above.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        #endregion
    }
}
