using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.Core.Objects;
using CodeBase.Mappings;
using System.Diagnostics.CodeAnalysis;

namespace Hadron.Bindings
{
    /// <summary>
    /// Class that represent the binding of the Advanced Settings for Pelrito.Server. Contains
    /// the advanced settings for the server.
    /// </summary>
    [DeviceBind("160E 0001", "")]
    [ConnectorBind("Pelrito.ETH")]
    public class Iec61850ServerAdvancedSettingsBinding : IDeviceBinding
    {
        /// <summary>
        /// The ID of the Timeout parameter in the device description file XML.
        /// Used in "TimeoutInactivity".
        /// </summary>
        private const long InactivityTimeoutId = 100;

        /// <summary>
        /// Gets or sets the TimeoutInactivity property used for saving on project file.
        /// </summary>
        [ParameterBind(InactivityTimeoutId)]
        public int TimeoutInactivity { get; set; }

        /// <summary>
        /// MetaObject with the given device.
        /// </summary>
        /// <seealso cref="SetDeviceBinding"/>
        /// <returns>The MetaObject of the device.</returns>
        public IMetaObject MetaObject { get; private set; }
        
        /// <summary>
        /// Set the metaobject of device binding to use the metaobject.
        /// </summary>
        /// <param name="metaObject">The target metaobject.</param>
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            // Kept as the binding's only link to the device. It is replaced on each call and never
            // cleared, so a null argument leaves the binding with no device.
            this.MetaObject = metaObject;
        }
    }
}
