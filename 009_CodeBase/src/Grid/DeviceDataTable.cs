using System.Data;

namespace CodeBase.Grid
{
    /// <summary>
    /// The rows of device bindings that a <see cref="DeviceDataGrid"/> shows, one
    /// <see cref="DeviceDataColumn"/> per property.
    /// </summary>
    public class DeviceDataTable : DataTable
    {
    }
}
