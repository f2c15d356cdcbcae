/*
 * Turns a trip code, given as a number or a member name, into a TripEnum member for display, and
 * returns the localised monitoring-error string when the value is null or cannot be parsed.
 */
using System;
using System.Windows.Data;

namespace EvreZo.Inverter.BrilaVia.Resources.Converters
{
	internal class TripEnumConverter : IValueConverter
	{

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				// Enum.Parse takes a number or a name; a number with no named member, such as 60,
				// parses into an unnamed TripEnum value instead of giving the error string.
				if (value != null)
					return Enum.Parse(typeof(TripEnum), value.ToString());
			}
			catch { }
			return Seldelio.Common.Localisation.Strings.MonitoringError;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Members are numbered 0 to 51 with no gaps, so each code in that range maps to a name.
		/// </summary>
		private enum TripEnum
		{
			NONE = 0,
			OVER_VOLTAGE = 1,
			UNDER_VOLTAGE = 2,
			OVER_CURRENT = 3,
			STACK_FAULT = 4,
			STACK_OVER_CURRENT = 5,
			CURRENT_LIMIT = 6,
			MOTOR_STALL = 7,
			INVERSE_TIME = 8,
			MOTOR_I2T = 9,
			LOW_SPEED_I = 10,
			HEATSINK_OVERTEMP = 11,
			AMBIENT_OVERTEMP = 12,
			MOTOR_OVERTEMP = 13,
			EXTERNAL_TRIP = 14,
			BRAKE_SHORT_CCT = 15,
			BRAKE_RESISTOR = 16,
			BRAKE_SWITCH = 17,
			LOCAL_CONTROL = 18,
			COMMS_BREAK = 19,
			LINE_CONTACTOR = 20,
			PHASE_FAIL = 21,
			VDC_RIPPLE = 22,
			BASE_MODBUS_BREAK = 23,
			_24V_OVERLOAD = 24,
			PMAC_SPEED_ERROR = 25,
			OVERSPEED = 26,
			STO_ACTIVE = 27,
			FEEDBACK_MISSING = 28,
			INTERNAL_FAN_FAIL = 29,
			CURRENT_SENSOR = 30,
			POWER_LOSS_STOP = 31,
			SPEED_SENSOR = 32,
			A1 = 33,
			A2 = 34,
			A3 = 35,
			A4 = 36,
			A5 = 37,
			A6 = 38,
			A7 = 39,
			A8 = 40,
			SPEED_ERROR = 41,
			PEERTOPEER_OVERRUN = 42,
			PHASE_CONFIG = 43,
			FIELDBUS_BREAK = 44,
			RESOLVER_ERROR = 45,
			PMAC_ALIGN_ERROR = 46,
			CURRENT_IMBALANCE = 47,
			CONFIGURATION = 48,
			APPLICATION = 49,
			AC30A_ENCODER = 50,
			CPU_USAGE = 51
		}
	}
}
