using System.Diagnostics.CodeAnalysis;
using CodeBase.DeviceBinding;
using CodeBase.DeviceBinding.DefaultAccessProviders;
using CodeBase.Verifiers;
using ImportExport.Attributes;
using Iec104.Common;
using Iec104.Common.Verifiers;
using PELTELOR.ElreVia.Core.Objects;

namespace Iec104.Client.Bindings
{
    /// <summary>   Parameter node to hold all link layer parameter of the controlled station. </summary>
    [DeviceBind("160E 1042", "0")]
    [ConnectorBind("Pelrito.IEC104_CLIENT")]
    [DeviceExportable("ControlledStationSettings")]
    public class ControlledStationSettingsBinding : IIec104DataLinkBinding
    {
        #region IDeviceBinding Members
        /// <summary>
        /// Set by SetDeviceBinding; it stays null until that call.
        /// </summary>
        public IMetaObject MetaObject { get; private set; }

        /// <summary>   Gets or sets the communication port binding. </summary>
        /// <value>   The port number. </value>
        [ParameterBind(0)]
        [PositionId(0)]
        [Exportable]
        public int PortNumber { get; set; }

        /// <summary> Gets or sets the ip address. </summary>
        /// <value>   The ip address. </value>
        [ParameterBind(1)]
        [PositionId(1)]
        [IPAddressVerifier(1)]
        [IPAddressAccessProvider]
        [Exportable]
        public string IPAddress { get; set; }

        /// <summary> Gets or sets the value of the T1 time out. </summary>
        /// <value>   The time out T1. </value>
        [ParameterBind(2)]
        [PositionId(2)]
        [LinkLayerTimeOutsVerifier(2)]
        [Exportable]
        public int TimeOutT1 { get; set; }

        /// <summary> Gets or sets the value of the T2 time out. </summary>
        /// <value>   The time out T2. </value>
        [ParameterBind(3)]
        [PositionId(3)]
        [Exportable]
        public int TimeOutT2 { get; set; }

        /// <summary> Gets or sets the value of the T3 time out. </summary>
        /// <value>   The time out T32. </value>
        [ParameterBind(4)]
        [PositionId(4)]
        [LinkLayerTimeOutsVerifier(4)]
        [Exportable]
        public int TimeOutT3 { get; set; }

        /// <summary> Gets or sets the parameter k. </summary>
        /// <value>   The parameter k. </value>
        [ParameterBind(5)]
        [PositionId(5)]
        [Exportable]
        public byte ParameterK { get; set; }

        /// <summary> Gets or sets the parameter W. </summary>
        /// <value>   The parameter W. </value>
        [ParameterBind(6)]
        [PositionId(6)]
        [Exportable]
        public byte  ParameterW { get; set; }
        #endregion

        /// <summary>   Sets the meta object of the device binding. </summary>
        /// <param name="metaObject">   The meta object.</param>
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            MetaObject = metaObject;
        }
    }
}
