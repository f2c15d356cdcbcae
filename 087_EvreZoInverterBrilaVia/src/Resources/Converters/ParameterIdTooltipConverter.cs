/*
 * Builds the tooltip text for a mapped parameter: its tag id and terse type, the Modbus register
 * or register range it occupies, and a note when its write level limits changes. Any exception
 * leaves the tooltip empty.
 */
using System;
using System.Windows.Data;

using EvreZo.Common;
using EvreZo.Common.SoftParameters;

namespace EvreZo.Inverter.BrilaVia.Resources.Converters
{
	internal class ParameterIdTooltipConverter : IValueConverter
	{
		public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
		{
			String toolTip = String.Empty;
			try
			{
				IDataElementNode6 mappedParameter = value as IDataElementNode6;
				// Each parameter id takes two registers from base 0x211, so id 3 gives
				// (3-1)*2+0x211 = 533.
				Int64 registerNumber = ((mappedParameter.ParameterId - 1) * 2) + 0x211;

				if (((mappedParameter.Type.ToLowerInvariant().StartsWith("string")) || (mappedParameter.HasChildren)) && !(mappedParameter.IsBitfield))
				{
					// Strings and parameters with children, unless they are bitfields, start two
					// registers further on, so id 3 gives 535.
					registerNumber = (((mappedParameter.ParameterId - 1) * 2) + 0x211) + 2;
				}

				Int32 numRegs = NumberOfRegistersInt(mappedParameter);
				if (numRegs < 2)
				{
					toolTip = "Tag:" + mappedParameter.ParameterId.ToString() + " " + mappedParameter.TypeTerse + Environment.NewLine + "MODBUS Register = " + registerNumber.ToString();
				}
				else
				{
					toolTip = "Tag:" + mappedParameter.ParameterId.ToString() + " " + mappedParameter.TypeTerse + Environment.NewLine + "MODBUS Registers " + registerNumber.ToString() + " - " + (registerNumber + (numRegs - 1)).ToString();
				}

				switch (((IHasWriteLevel)mappedParameter).WriteLevel)
				{
					case WriteLevel.Operational:
						toolTip += (Environment.NewLine + Environment.NewLine + "Drive must be STOPPED to make changes to this parameter");
						break;

					case WriteLevel.PreOperational:
						toolTip += (Environment.NewLine + Environment.NewLine + "Drive must be in PREOPERATIONAL (CONFIG) mode to make changes to this parameter");
						break;
				}
			}
			catch { }
			return toolTip;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		private int NumberOfRegistersInt(EvreZo.Common.IDataElementNode6 mappedParameter)
		{
			if (!mappedParameter.HasChildren)
			{
				if (mappedParameter.Type.ToLowerInvariant().StartsWith("string"))
				{
					// Strings use two registers for each started group of four characters, so
					// length 5 gives ((5+3)/4)*2 = 4.
					Int32 numOfRegs = ((mappedParameter.StringLength + 3) / 4) * 2;
					return numOfRegs;
				}

				// Other leaf parameters take one register per two bytes, rounded up, so 3 bytes
				// gives 2.
				return mappedParameter == null ? 0 : (mappedParameter.MaxBytes % 2 == 0 ? mappedParameter.MaxBytes / 2 : (mappedParameter.MaxBytes + 1) / 2);

			}
			else
			{
				// With children, the byte count is used directly as the register count.
				return mappedParameter.MaxBytes;
			}
		}
	}
}
