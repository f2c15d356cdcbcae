/*
 * Lists every breakpoint of the breakpoint manager in a details list that docks as a view. The
 * constructor subscribes to the set, cleared and changed events and fills the list once. Each
 * event clears and rebuilds the whole list, and Dispose removes the same three handlers. The IView
 * members supply the caption, icons and docking positions, and offer no standard commands.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Breakpoints
{
    /// <summary>
    /// The view of all breakpoints: one row each (object, position, application, enabled), read
    /// anew whenever a breakpoint is set, cleared or changed.
    /// </summary>
    public class BreakpointView : UserControl, IView
    {
        private readonly ListView _listView;

        public BreakpointView()
        {
            _listView = new ListView { Dock = DockStyle.Fill, View = System.Windows.Forms.View.Details, FullRowSelect = true };
            _listView.Columns.Add("POU", 160);
            _listView.Columns.Add("Position", 80);
            _listView.Columns.Add("Application", 160);
            _listView.Columns.Add("Enabled", 60);
            Controls.Add(_listView);
            // Subscribed before the first Fill, so no change made after that fill is missed.
            APEnvironment.BPMgr.BreakpointSet += OnBreakpointsChanged;
            APEnvironment.BPMgr.BreakpointCleared += OnBreakpointsChanged;
            APEnvironment.BPMgr.BreakpointChanged += OnBreakpointsChanged;
            Fill();
        }

        /// <summary>The rows: object name, position, application name, enabled.</summary>
        internal ListView.ListViewItemCollection Items
        {
            get { return _listView.Items; }
        }

        private void OnBreakpointsChanged(object sender, BPEventArgs e)
        {
            Fill();
        }

        private void Fill()
        {
            // Rebuilt completely on every event, whichever breakpoint changed, so rows never go
            // stale but any selection is lost.
            _listView.Items.Clear();
            foreach (IBP bp in APEnvironment.BPMgr.GetBreakpoints())
            {
                // Falls back to the GUID's text when the object does not exist in the project, so
                // that breakpoint still gets a row; the application column does the same.
                string stObject = APEnvironment.ObjectMgr.ExistsObject(bp.ProjectHandle, bp.ObjectGuid)
                    ? APEnvironment.ObjectMgr.GetMetaObjectStub(bp.ProjectHandle, bp.ObjectGuid).Name : bp.ObjectGuid.ToString();
                string stApplication = APEnvironment.ObjectMgr.ExistsObject(bp.ProjectHandle, bp.ApplicationGuid)
                    ? Common.GetApplicationName(bp.ApplicationGuid) : bp.ApplicationGuid.ToString();
                // Tag keeps the breakpoint so a row can be mapped back to it; Position and
                // IsEnabled show through ToString, for example "True".
                _listView.Items.Add(new ListViewItem(new[] { stObject, bp.Position.ToString(), stApplication, bp.IsEnabled.ToString() }) { Tag = bp });
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removing the handlers stops the manager from calling Fill on a disposed list and
                // from keeping this view alive.
                APEnvironment.BPMgr.BreakpointSet -= OnBreakpointsChanged;
                APEnvironment.BPMgr.BreakpointCleared -= OnBreakpointsChanged;
                APEnvironment.BPMgr.BreakpointChanged -= OnBreakpointsChanged;
            }
            base.Dispose(disposing);
        }

        #region IView Members

        public Control Control
        {
            get { return this; }
        }

        public Control[] Panes
        {
            // The view has no extra panes.
            get { return null; }
        }

        public string Caption
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BreakpointViewFactoryDescription"); }
        }

        public string Description
        {
            get { return Caption; }
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Breakpoints.Resources.BreakpointViewSmall.ico"); }
        }

        public Icon LargeIcon
        {
            // The same icon serves both sizes.
            get { return SmallIcon; }
        }

        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.Bottom; }
        }

        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.Bottom | DockingPosition.Top | DockingPosition.Left | DockingPosition.Right | DockingPosition.Floating; }
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // No standard command is ever offered, matching the empty ExecuteStandardCommand
            // above.
            return false;
        }

        #endregion
    }
}
