using System;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualElem.Trace;
using PELTELOR.ElreVia.VisualElem.Trace.Advanced;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem.Trend.Advanced
{
	/// <summary>
	/// Controller for AdvancedSettingsDialog. I.e. handles communication between GUI and model.
	/// </summary>
	internal sealed class AdvancedSettingsDialogController
		: IAdvancedSettingsDialogViewListener, PELTELOR.ElreVia.VisualElem.Trace.Advanced.IAdvancedSettingsDialogViewListener
	{
		#region Private fields

		/// <summary>
		/// Advanced settings model listener.
		/// </summary>
		private IAdvancedSettingsDialogModelListener _advancedSettingsDialogModelListener;

		/// <summary>
		/// Customs settings.
		/// </summary>
		private ITraceMgrPacket _traceMgrPacketOriginal;

		/// <summary>
		/// Working copy of the customs settings.
		/// </summary>
		private ITraceMgrPacket _traceMgrPacketWorkingCopy;

		/// <summary>
		/// Task cycle time in microseconds
		/// </summary>
		private ulong? m_ulTaskCycleTimeMicros;

		/// <summary>
		/// Possible cycle steps.
		/// </summary>
		private static uint[] s_CycleSteps = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 20, 100, 200, 500, 1000 };
		
		#endregion

		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="AdvancedSettingsDialogController"/> class.
		/// </summary>
		/// <param name="advancedSettingsDialogModelListener">UI.</param>
		/// <param name="ulTaskCycleTimeMicros">Task's cycle time in microseconds.</param>
		/// <param name="traceMgrPacket">The trace mgr packet.</param>
		internal AdvancedSettingsDialogController(IAdvancedSettingsDialogModelListener advancedSettingsDialogModelListener,
			ulong? ulTaskCycleTimeMicros,
			ITraceMgrPacket traceMgrPacket)
		{
			_advancedSettingsDialogModelListener = advancedSettingsDialogModelListener;
			m_ulTaskCycleTimeMicros = ulTaskCycleTimeMicros;
			_traceMgrPacketOriginal = traceMgrPacket;

			// All edits go to a separate copy so that closing without SaveChanges leaves the
			// original packet untouched.
			_traceMgrPacketWorkingCopy = TraceMgrPacket.CreateInstance();

			TraceConfigDialogController.CopyTo(_traceMgrPacketOriginal, _traceMgrPacketWorkingCopy);

		}
		
		#endregion

		#region Utilities

		/// <summary>
		/// Sets the time between samples.
		/// </summary>
		private void MeasurementCycleChanged()
		{
			string sTimeBetweenSamples = string.Empty;
			// An unknown task cycle time shows an empty text instead of a time.
			if (m_ulTaskCycleTimeMicros != null)
			{
				// Example: a 10000 microsecond task cycle with every 5th cycle sampled gives 50000
				// microseconds between samples.
				double dTimeBetweenSamplesInMicroseconds = m_ulTaskCycleTimeMicros.Value * _traceMgrPacketWorkingCopy.EveryNCycles;
				sTimeBetweenSamples = APEnvironment.TraceConfigurationUtilities.TimeToStr(dTimeBetweenSamplesInMicroseconds, -1);
				
			}

			// Called on every change so the shown interval always matches the current cycle step.
			_advancedSettingsDialogModelListener.ShowTimeBetweenSamples(sTimeBetweenSamples);
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Called by the view.
		/// </summary>
		public void Initialize()
		{
			_advancedSettingsDialogModelListener.ShowCycleSteps(s_CycleSteps);
			_advancedSettingsDialogModelListener.ShowCycleStep(_traceMgrPacketWorkingCopy.EveryNCycles);
			if (_traceMgrPacketWorkingCopy is ITraceMgrPacket2)
			{
				_advancedSettingsDialogModelListener.ShowAdditionalRuntimeBufferForNMilliseconds(((ITraceMgrPacket2) _traceMgrPacketWorkingCopy).AdditionalRuntimeBufferForNMilliseconds);
			}
			
			MeasurementCycleChanged();
		}

		/// <summary>
		/// Copies the working copy back to the original settings.
		/// </summary>
		public void SaveChanges()
		{
			TraceConfigDialogController.CopyTo(_traceMgrPacketWorkingCopy, _traceMgrPacketOriginal);
		}

		/// <summary>
		/// Cycle step has been changed.
		/// </summary>
		/// <param name="ulCycleStep">New cycle step.</param>
		public void CycleStepChanged(ulong ulCycleStep)
		{
			string stError = string.Empty;
			if (ulCycleStep == 0)
			{
				// An invalid step leaves EveryNCycles unchanged; only the error text is shown.
				stError = Strings.TrendInvalidCycleStep0_Error;
			}
			else if (UInt32.MaxValue < ulCycleStep)
			{
				// The upper limit comes from EveryNCycles being a uint, so the cast below cannot
				// overflow.
				stError = Strings.TrendInvalidCycleStepTooBig_Error;
			}
			else
			{
				_traceMgrPacketWorkingCopy.EveryNCycles = (uint) ulCycleStep;
				MeasurementCycleChanged();
			}

			// An empty error string is sent too, which clears a previously shown error.
			_advancedSettingsDialogModelListener.ShowError(EditorPosition.EveryNCycles, stError);
		}

		/// <summary>
		/// Additional buffer which cave taken but not freed by shifted tasks ("Time presence" or real time clock). This prevents to lose data during online change, if needed.
		/// </summary>
		/// <param name="stMilliseconds">Some time duration in milliseconds</param>
		public void AdditionalRuntimeBufferForNMillisecondsChanged(string stMilliseconds)
		{
			// Packets without ITraceMgrPacket2 have no runtime buffer setting, so input is ignored
			// for them.
			if (_traceMgrPacketWorkingCopy is ITraceMgrPacket2)
			{
				ITraceMgrPacket2 packet2 = ((ITraceMgrPacket2) _traceMgrPacketWorkingCopy);

				UInt32 ulMilliseconds = 0;
				if (!string.IsNullOrEmpty(stMilliseconds))
				{
					// Text that does not parse, such as a negative number or a value above
					// UInt32.MaxValue, leaves 0, which is stored and reported with the warning
					// below.
					UInt32.TryParse(stMilliseconds, out ulMilliseconds);
				}
				packet2.AdditionalRuntimeBufferForNMilliseconds = ulMilliseconds;

				string stError = string.Empty;
				if (ulMilliseconds == 0)
				{
					// Zero is accepted and stored but flagged with a warning, not treated as an
					// error.
					stError = Strings.NoAdditionalRuntimeBufferForNMilliseconds_Warning;
				}

				_advancedSettingsDialogModelListener.ShowError(EditorPosition.AdditionalRuntimeBufferForNMilliseconds, stError);
			}

		}

		#endregion
	}
}
