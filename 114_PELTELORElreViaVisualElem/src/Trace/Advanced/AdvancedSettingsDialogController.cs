/*
 * Drives the advanced trace settings dialog: the constructor creates a second packet through
 * Objects.TraceMgrPacket.CreateInstance and fills it from the caller's packet, and every edit goes
 * to that working packet. Initialize sends the buffer size, the cycle-step choices, the time axis
 * range texts and the derived sampling values to the model listener. It must run before
 * CycleStepChanged, because it sets the time axis duration that the buffer calculation uses.
 * SaveChanges passes the working packet back to the original through the same CopyTo; if it is not
 * called, the caller's packet is left as it was.
 */
using System;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.VisualElem.Trace.Common;

namespace PELTELOR.ElreVia.VisualElem.Trace.Advanced
{
    internal sealed class AdvancedSettingsDialogController : IAdvancedSettingsDialogViewListener
    {
        #region members

        /// <summary>
        /// Bit in PacketFlags that marks the time axis as logical time; it selects both how the
        /// axis range is computed and how it is formatted.
        /// </summary>
        private const uint PACKET_FLAG_LOGICAL_TIME = 0x20;

        private IAdvancedSettingsDialogModelListener _advancedSettingsDialogModelListener;

        private ITraceMgrPacket _traceMgrPacketOriginal;
        private ITraceMgrPacket _traceMgrPacketWorkingCopy;

        /// <summary>
        /// Set by Initialize; while it is still 0, the buffer size computed in
        /// MeasurementCycleChanged rests on a zero duration.
        /// </summary>
        private ulong m_ulTimeAxisDurationMicros = 0;
        /// <summary>
        /// Null when no task cycle time is known; the time between samples is then shown as an
        /// empty string.
        /// </summary>
        private readonly ulong? m_ulTaskCycleTimeMicros = null;

        #endregion

        #region constructor

        internal AdvancedSettingsDialogController( IAdvancedSettingsDialogModelListener advancedSettingsDialogModelListener, ulong? ulTaskCycleTimeMicros, ITraceMgrPacket traceMgrPacket )
        {
            _advancedSettingsDialogModelListener = advancedSettingsDialogModelListener;

            m_ulTaskCycleTimeMicros = ulTaskCycleTimeMicros;

            _traceMgrPacketOriginal = traceMgrPacket;
            _traceMgrPacketWorkingCopy = Objects.TraceMgrPacket.CreateInstance();
            TraceConfigDialogController.CopyTo( _traceMgrPacketOriginal, _traceMgrPacketWorkingCopy );
        }

        #endregion

        #region interface IAdvancedSettingsDialogViewListener

        public void Initialize()
        {
            _advancedSettingsDialogModelListener.ShowBufferSize( _traceMgrPacketWorkingCopy.BufferPerVariable );
            _advancedSettingsDialogModelListener.ShowCycleSteps( s_CycleSteps );
            _advancedSettingsDialogModelListener.ShowCycleStep((uint)_traceMgrPacketWorkingCopy.EveryNCycles);

            // create this only in this controller class to avoid dependencies in the dialog!
            IAxisSettings timeAxisSettings = _traceMgrPacketWorkingCopy.Appearance.TimeAxis;

            bool bLogicalTime = ( (uint)_traceMgrPacketWorkingCopy.PacketFlags & PACKET_FLAG_LOGICAL_TIME ) != 0;
            m_ulTimeAxisDurationMicros = Common.Utils.GetTimeAxisRange( timeAxisSettings, bLogicalTime );

            string stTimeAxisDuration = string.Empty;
            // With logical time the raw duration goes to LTimeToStr; otherwise it is taken as
            // microseconds and integer-divided to milliseconds, so 2,500,000 gives 2500 and 1999
            // gives 1.
            if( ( (uint)_traceMgrPacketWorkingCopy.PacketFlags & PACKET_FLAG_LOGICAL_TIME ) != 0 )
            {
                stTimeAxisDuration = APEnvironment.TraceConfigurationUtilities.LTimeToStr(m_ulTimeAxisDurationMicros, 1 );
            }
            else
            {
                stTimeAxisDuration = Common.Utils.MillisToStr( m_ulTimeAxisDurationMicros / 1000 );
            }
            _advancedSettingsDialogModelListener.ShowTimeAxisRangeDescription( string.Format( Strings.TraceTimeAxisRangeDescription, stTimeAxisDuration ) );

            _advancedSettingsDialogModelListener.ShowBufferDuration( stTimeAxisDuration );

            // Shows the buffer size and the time between samples for the cycle step already stored
            // in the packet.
            MeasurementCycleChanged();
        }

        public void SaveChanges()
        {
            TraceConfigDialogController.CopyTo( _traceMgrPacketWorkingCopy, _traceMgrPacketOriginal );
        }

        public void CycleStepChanged( ulong ulCycleStep )
        {
            _traceMgrPacketWorkingCopy.EveryNCycles = (uint) ulCycleStep;
            MeasurementCycleChanged();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Choices offered to the dialog for sampling every N task cycles; CycleStepChanged stores
        /// the picked value in EveryNCycles.
        /// </summary>
        private static uint[] s_CycleSteps = new uint[]{ 1u, 2u, 3u, 4u, 5u, 6u, 7u, 8u, 9u, 10u, 11u, 12u, 13u, 14u, 15u, 20u, 100u, 200u, 500u, 1000u };

        private void MeasurementCycleChanged()
        {
            ulong? ulBufferSize = ElreVia.VisualElem.Trace.Common.Utils.CalculateBufferSize( m_ulTimeAxisDurationMicros,
                m_ulTaskCycleTimeMicros, _traceMgrPacketWorkingCopy.EveryNCycles, _traceMgrPacketWorkingCopy );

            string stBufferSize = string.Empty;
            // A null result leaves the buffer size that Initialize showed from BufferPerVariable
            // in place.
            if( ulBufferSize != null )
            {
                stBufferSize = ulBufferSize.ToString();
                _advancedSettingsDialogModelListener.ShowBufferSize( (uint)(ulong)ulBufferSize );
            }
            string stTimeBetweenSamples = string.Empty;
            if( m_ulTaskCycleTimeMicros != null )
            {
                // Sample spacing in milliseconds: a 10,000 µs task cycle with EveryNCycles 5 gives
                // 10,000 × 5 / 1000.0 = 50 ms.
                double fTimeBetweenSamples = m_ulTaskCycleTimeMicros.Value * _traceMgrPacketWorkingCopy.EveryNCycles / 1000.0;
                stTimeBetweenSamples = ElreVia.VisualElem.Trace.Common.Utils.MillisToStr( fTimeBetweenSamples );
            }
            _advancedSettingsDialogModelListener.ShowTimeBetweenSamples( stTimeBetweenSamples );
        }

        #endregion
    }
}
