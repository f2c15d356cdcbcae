/*
 * Adapts a DeviceDataGrid to IOnlineControlHandler so it can be added to an OnlineControlsManager.
 * Control returns the grid itself, and UpdateOnlineMode forwards the flag unchanged.
 */
namespace CodeBaseUI.OnlineMode
{
    using System.Windows.Forms;
    using CodeBase.Grid;

    /// <summary>
    /// This class work as proxy of <see cref="CodeBase.Grid.DeviceDataGrid"/> object.
    /// </summary>
    public class OnlineDeviceDataGridHandler : IOnlineControlHandler
    {
        readonly CodeBase.Grid.DeviceDataGrid _deviceDataGrid;

        public OnlineDeviceDataGridHandler(CodeBase.Grid.DeviceDataGrid deviceDataGrid)
        {
            this._deviceDataGrid = deviceDataGrid;
        }

        public Control Control
        {
            get { return this._deviceDataGrid; }
        }

        public void UpdateOnlineMode(bool isOnline)
        {
            this._deviceDataGrid.UpdateOnlineMode(isOnline);
        }
    }
}
