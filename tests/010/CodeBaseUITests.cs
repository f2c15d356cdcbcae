/*
 * Checks the device editor UI. Grid column widths are saved per device and restored with a lower
 * bound, and the grid becomes read-only in online mode. An editor builds its pages once and passes
 * a position to the first page able to show it.
 */
using System;
using System.Windows.Forms;
using CodeBase.Grid;
using CodeBaseUI.ControlUserStatus;
using CodeBaseUI.DeviceEditor;
using CodeBaseUI.OnlineMode;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using Xunit;

namespace Tests.P010
{
    /// <summary>The device editor pages' grid: its column widths kept per user, and online mode.</summary>
    public class DeviceDataGridHandlerTests : IDisposable
    {
        readonly Guid _device = Guid.NewGuid();

        public DeviceDataGridHandlerTests()
        {
            SystemInstances.Engine.Initialize();
        }

        public void Dispose()
        {
            // Deletes the per-user project option key after each test, so widths stored here are
            // not restored in a later run.
            SystemInstances.OptionStorage.GetRootKey(OptionRoot.UserProject).DeleteSubKey("{7d11670f-9997-4e6d-a478-cfc906db6036}");
        }

        static DeviceDataGrid Grid()
        {
            var grid = new DeviceDataGrid { Name = "mappingGrid" };
            grid.Columns.Add("Variable", "Variable");
            grid.Columns.Add("Address", "Address");
            foreach (DataGridViewColumn column in grid.Columns)
                column.MinimumWidth = 2;
            return grid;
        }

        [Fact]
        public void ColumnWidthsAreSavedAndRestoredNoNarrowerThanFive()
        {
            var grid = Grid();
            var manager = new ControlUserStatusManager(_device, "Mapping");
            manager.AddHandler(new DeviceDataGridUserStatusHandler(grid));
            // Widths are set after the handler is attached and nothing saves them explicitly, so
            // the handler must store them as they change.
            grid.Columns[0].Width = 120;
            grid.Columns[1].Width = 2;

            var restored = Grid();
            var restoring = new ControlUserStatusManager(_device, "Mapping");
            restoring.AddHandler(new DeviceDataGridUserStatusHandler(restored));
            restoring.RestoreAll();
            Assert.Equal(120, restored.Columns[0].Width);
            Assert.Equal(5, restored.Columns[1].Width);

            var other = Grid();
            // A manager with another device guid but the same name does not get the stored 120, so
            // widths are kept apart per device.
            var otherDevice = new ControlUserStatusManager(Guid.NewGuid(), "Mapping");
            otherDevice.AddHandler(new DeviceDataGridUserStatusHandler(other));
            otherDevice.RestoreAll();
            Assert.NotEqual(120, other.Columns[0].Width);
        }

        [Fact]
        public void OnlineTheGridCannotBeEdited()
        {
            var grid = Grid();
            var online = new OnlineControlsManager();
            online.AddHandler(new OnlineDeviceDataGridHandler(grid));
            Assert.Same(grid, online.Controls[0]);
            online.UpdateOnlineMode(true);
            Assert.True(grid.ReadOnly);
            online.UpdateOnlineMode(false);
            Assert.False(grid.ReadOnly);
        }
    }

    /// <summary>A device editor selects the first of its pages that holds a position.</summary>
    public class AbstractDeviceEditorTests
    {
        class Page : ICodeBaseEditorPage
        {
            public readonly long First, Last;
            public long Selected = -1;
            public int Reloads;
            public Page(long first, long last) { First = first; Last = last; }
            public string PageName { get { return "Page"; } }
            public System.Drawing.Icon Icon { get { return null; } }
            public System.Windows.Forms.Control Control { get { return null; } }
            public void Reload() { Reloads++; }
            public void Save() { }
            /// <summary>
            /// A page holds every position from First to Last inclusive, and the length is ignored.
            /// </summary>
            public bool CanSelect(long position, int length) { return position >= First && position <= Last; }
            public void Select(long nPosition, int nLength) { Selected = nPosition; }
        }

        class Editor : AbstractDeviceEditor
        {
            /// <summary>
            /// The ranges overlap from 5 to 9, so a position in that span fits either page.
            /// </summary>
            public readonly Page General = new Page(1, 9), Mapping = new Page(5, 20);
            protected override void CreatePages()
            {
                AddEditorPages(General);
                AddEditorPages(Mapping);
            }
        }

        [Fact]
        public void ThePagesAreCreatedOnceAndTheFirstThatHoldsThePositionIsSelected()
        {
            var editor = new Editor();
            // Two reloads reload General twice but still leave two pages, so CreatePages runs only
            // once.
            editor.Reload();
            editor.Reload();
            Assert.Equal(2, editor.General.Reloads);
            Assert.Equal(2, editor.Pages.Length);

            // Position 7 lies in both ranges, and General, added first, wins; 12 lies only in
            // Mapping. With a second argument of 1, no page is returned.
            Assert.Same(editor.General, editor.Select(7, 0, 0));
            Assert.Equal(7, editor.General.Selected);
            Assert.Same(editor.Mapping, editor.Select(12, 0, 0));
            Assert.Equal(12, editor.Mapping.Selected);
            Assert.Null(editor.Select(12, 1, 0));
        }
    }
}
