using System.Runtime.CompilerServices;
using CodeBase.DeviceBinding;
using CodeBase.Mappings.Verifiers;
using ImportExport.Attributes;
using Iec104.Client.Bindings;
using PELTELOR.ElreVia.Core.Objects;

namespace Iec104.Client.Bindings
{
    /// <summary>   Parameter binding, holding information an IEC 104 Server controlled sector. </summary>
    [DeviceBind("160E 1042", "1")]
    [ConnectorBind("Pelrito.IEC104_CONTROLLED_STATION")]
    [OverlapIndexVerifier(10002, 2, typeof(SectorMappingBinding))]
    [DeviceExportable("SectorSettings")]

    public class SectorSettingsBinding : IDeviceBinding
    {
        /// <summary>Gets the meta object of the device.</summary>
        public IMetaObject MetaObject { get; private set; }

        /// <summary>   Gets or sets the common address a sector. </summary>
        /// <value>   The common address. </value>
        [ParameterBind(10, 0)]
        [PositionId(10)]
        [Exportable]
        public int CommonAddressASDU { get; set; }

        /// <summary>   Gets or sets the general interrogation period. </summary>
        /// <value>   The general interrogation period. </value>
        [ParameterBind(100, 1)]
        [PositionId(100)]
        [Exportable]
        public uint GeneralInterrogationPeriod { get; set; }

        /// <summary>   Gets or sets the counter interrogation period. </summary>
        /// <value>   The counter interrogation period. </value>
        [ParameterBind(101, 1)]
        [PositionId(101)]
        [Exportable]
        public uint CounterInterrogationPeriod { get; set; }

        /// <summary>   Gets or sets the time out for command response monitoring. </summary>
        /// <value>   The command response time out. </value>
        [ParameterBind(102, 1)]
        [PositionId(102)]
        [Exportable]
        public uint CommandResponseTimeOut { get; set; }

        /// <summary>   Gets or sets a value indicating whether the communication loss events are enabled. </summary>
        /// <value>   True if enable communication loss event, false if not. </value>
        [ParameterBind(103, 1)]
        [PositionId(103)]
        [Exportable]
        public bool EnableCommunicationLossEvents { get; set; }

        /// <summary>   Is called by the ElreVia framework to set the device binding. </summary>
        /// <param name="metaObject">   The meta object.</param>
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            MetaObject = metaObject;
        }
    }
}
