using System;
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.Core.Objects;
using ImportExport.Attributes;
using System.Diagnostics.CodeAnalysis;

namespace Hadron.Bindings
{
    /// <summary>
    /// Class that represent the binding of the IEC61850 Server Exportable binding. Contains
    /// the settings of the server, to be used during the export and import databases.
    /// </summary>
    [DeviceBind("160E 0001", "")]
    [ConnectorBind("Pelrito.ETH")]
    [DeviceExportable("Iec61850Server")]
    public class Iec61850ServerBindingExportable : IDeviceBinding
    {
        /// <summary>
        /// Gets or sets the unique index for the Database.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Gets the MetaObject with the given device.
        /// </summary>
        /// <seealso cref="SetDeviceBinding"/>
        /// <returns>The MetaObject of the device.</returns>
        public IMetaObject MetaObject { get; private set; }

        /// <summary>
        /// Set the metaobject of device binding to use the metaobject.
        /// </summary>
        /// <param name="metaObject">A Meta Object with the connection.</param>
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            // Only stores the meta object. Index is set separately and is not touched here.
            this.MetaObject = metaObject;
        }
    }
}
