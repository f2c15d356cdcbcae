/*
 * Holds the HX3040 CPU's time-synchronisation and startup settings: IRIG-B, control center, SNTP
 * and PTP services, each grouped under one parameter position with named sub-parameters, plus two
 * single-value CPU parameters. AllowVerify decides whether a property can be edited by reading its
 * PositionId and returning the enable flag of the group that position belongs to, so the fields of
 * a disabled service cannot be changed. Setting TimeZone also sets SntpTimeZone. Class-level
 * verifiers cover repeated input variables among events grouping bindings and the SNTP Ethernet
 * interface.
 */
using System;
using System.Linq;
using CodeBase.DeviceBinding;
using CodeBase.Verifiers;
using Hadron.Bindings.Verifiers;
using PELTELOR.ElreVia.Core.Objects;

namespace Hadron.Bindings
{
    [DeviceBind("074B HX3040", "")]
    [ConnectorBind("Pelrito.HX3040")]
    [RepeatedInputVariableVerifier(2147575042L, 4, typeof(CpuEventsGroupingBinding))]
    [SntpEthernetInterfaceVerifier]
    public class CpuBinding : IDeviceBinding, IAllowVerifier
    {
        /// <summary>
        /// Backs TimeZone; SntpTimeZone is a separate auto-property, so writing SntpTimeZone
        /// directly leaves TimeZone unchanged.
        /// </summary>
        private float _timeZone;

        public IMetaObject MetaObject { get; private set; }

        [ParameterBind(2147605042L, 1)]
        [PositionId(2147605042L, 0)]
        public float TimeZone
        {
            get
            {
                return _timeZone;
            }
            set
            {
                // The SNTP group's TIMEZONE parameter follows every write here; setting 2.5, for
                // example, leaves both properties at 2.5.
                _timeZone = value;
                SntpTimeZone = value;
            }
        }

        [ParameterBind(2147484933L, "IRIGB_SERVICE_ENABLE_DISABLE", 1)]
        [PositionId(2147484933L, 0)]
        public bool EnableIrigB { get; set; }

        [ParameterBind(2147484933L, "PRIORITY", 1)]
        [PositionId(2147484933L, 1)]
        public int IrigBPriority { get; set; }

        [ParameterBind(2147484933L, "IRIGB_SYNC_TIMEOUT", 1)]
        [PositionId(2147484933L, 2)]
        public long IrigBTimeOut { get; set; }

        [ParameterBind(2147484934L, "SERVICE_ENABLE_DISABLE", 1)]
        [PositionId(2147484934L, 0)]
        public bool EnableControlCenter { get; set; }

        [ParameterBind(2147484934L, "PRIORITY", 1)]
        [PositionId(2147484934L, 1)]
        [PriorityVerifier]
        public int ControlCenterPriority { get; set; }

        [ParameterBind(2147484929L, "SNTP_SERVICE_ENABLE_DISABLE", 1)]
        [PositionId(2147484929L, 1)]
        public bool EnableSntp { get; set; }

        [ParameterBind(2147484929L, "TIMEZONE", 1)]
        [PositionId(2147484929L, 0)]
        public float SntpTimeZone { get; set; }

        [ParameterBind(2147484929L, "PRIORITY", 1)]
        [PositionId(2147484929L, 2)]
        [PriorityVerifier]
        public int SntpPriority { get; set; }

        [ParameterBind(2147484929L, "ETHERNET_INTERFACE", 1)]
        [PositionId(2147484929L, 3)]
        public int SntpEthernetInterface { get; set; }

        [ParameterBind(2147484929L, "PERIOD_FOR_SNTP_SYNCHRONIZATION", 1)]
        [PositionId(2147484929L, 4)]
        public int SntpPeriodSynchonization { get; set; }

        [ParameterBind(2147484929L, "MIN_ERROR_BEFORE_CLOCK_UPDATE", 1)]
        [PositionId(2147484929L, 5)]
        public int SntpMinimumErrorBeforeClockUpdate { get; set; }

        [ParameterBind(2147484929L, "MAX_NUMBER_OF_RETRIES", 1)]
        [PositionId(2147484929L, 6)]
        public int SntpMaximumNumberRetries { get; set; }

        [ParameterBind(2147484929L, "IP_ADD_OF_FIRST_SNTP_SERVER", 1)]
        [PositionId(2147484929L, 7)]
        [IPAddressVerifier(2147484929L, 7)]
        public string SntpIPAddressFirstServer { get; set; }

        [ParameterBind(2147484929L, "IP_ADD_OF_SECOND_SNTP_SERVER", 1)]
        [PositionId(2147484929L, 8)]
        [IPAddressVerifier(2147484929L, 8)]
        [IPAddressSntpServerVerifier]
        public string SntpIPAddressSecondServer { get; set; }

        /// <summary>
        /// Only the PTP parameters carry IgnoreWhenNonExistent = true; the other groups bind
        /// without it.
        /// </summary>
        [ParameterBind(2147484935L, "PTP_SERVICE_ENABLE_DISABLE", 1, IgnoreWhenNonExistent = true)]
        [PositionId(2147484935L, 0)]
        public bool EnablePtp { get; set; }

        [ParameterBind(2147484935L, "PRIORITY", 1, IgnoreWhenNonExistent = true)]
        [PositionId(2147484935L, 1)]
        [PriorityVerifier]
        public int PtpPriority { get; set; }

        [ParameterBind(2147484935L, "ETHERNET_INTERFACE", 1, IgnoreWhenNonExistent = true)]
        [PositionId(2147484935L, 2)]
        public int PtpEthernetInterface { get; set; }

        /// <summary>
        /// These two bind by parameter id alone and have no PositionId, so AllowVerify always
        /// returns true for them.
        /// </summary>
        [ParameterBind(2147483712L, 0)]
        public int StartAppAfterWatchdog { get; set; }

        [ParameterBind(2147483744L, 0)]
        [HotSwapVerifier]
        public int HotSwap { get; set; }

        public void SetDeviceBinding(IMetaObject metaObject)
        {
            MetaObject = metaObject;
        }

        /// <summary>
        /// For a given property hides that property if necessary.
        /// </summary>
        /// <param name="propertyDescription">Description of the property that needs to be allowed/disallowed.</param>
        /// <returns>True if the end user should be able to change the value of the property.</returns>
        public bool AllowVerify(CodeBase.DeviceBinding.PropertyDescription propertyDescription)
        {
            // Only the first PositionId declared directly on the property counts; the false
            // argument excludes inherited attributes.
            var positionAttribute = propertyDescription.PropInfo.GetCustomAttributes(typeof(PositionIdAttribute), false).FirstOrDefault() as PositionIdAttribute;

            // A property with no PositionId skips every group check and falls through to true.
            if (positionAttribute != null)
            {
                // Every property at the IRIG-B position follows EnableIrigB, whatever its offset,
                // and that includes EnableIrigB itself at offset 0.
                if (positionAttribute.Position == 2147484933L)
                {
                    return EnableIrigB;
                }

                if (positionAttribute.Position == 2147484934L)
                {
                    return EnableControlCenter;
                }

                // Offset 0 here is SntpTimeZone, which skips this branch and stays editable;
                // SntpPriority at offset 2, for example, returns EnableSntp.
                if (positionAttribute.Position == 2147484929L &&
                    positionAttribute.Offset != 0)
                {
                    return EnableSntp;
                }

                if (positionAttribute.Position == 2147484935L)
                {
                    return EnablePtp;
                }
            }

            // Properties at any other position, such as TimeZone at 2147605042, can always be
            // changed.
            return true;
        }
    }
}
