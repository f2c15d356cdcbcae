/*
 * Represents one parsed "number plus unit" piece of edited time text and converts it to the stored
 * resolution. A static table maps each unit suffix to milliseconds. In microsecond mode, the
 * factor is scaled by 1000, and a microsecond unit maps to 1.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Time
{
	sealed class TimePart
	{
		private static Dictionary<string, long> s_htMillisecondsPerUnit;
		private int _iValue;
		private string _stUnit;
		private long _lFactor;
        static TimePart()
		{
			s_htMillisecondsPerUnit = new Dictionary<string, long>();
			s_htMillisecondsPerUnit.Add(TimeConstants.UNIT_MILLISECOND, 1L);
			s_htMillisecondsPerUnit.Add(TimeConstants.UNIT_SECOND, TimeConstants.MILLISECONDS_PER_SECOND);
			s_htMillisecondsPerUnit.Add(TimeConstants.UNIT_MINUTE, TimeConstants.MILLISECONDS_PER_MINUTE);
			s_htMillisecondsPerUnit.Add(TimeConstants.UNIT_HOUR, TimeConstants.MILLISECONDS_PER_HOUR);
			s_htMillisecondsPerUnit.Add(TimeConstants.UNIT_DAY, TimeConstants.MILLISECONDS_PER_DAY);
			s_htMillisecondsPerUnit.Add(TimeConstants.UNIT_WEEK, TimeConstants.MILLISECONDS_PER_WEEK);
			s_htMillisecondsPerUnit.Add(TimeConstants.UNIT_MONTH, TimeConstants.MILLISECONDS_PER_MONTH);
			s_htMillisecondsPerUnit.Add(TimeConstants.UNIT_YEAR, TimeConstants.MILLISECONDS_PER_YEAR);
		}
		public TimePart(int iValue, string stUnit, bool bMicroseconds)
		{
			_iValue = iValue;
			_stUnit = stUnit;
			// TryGetValue leaves _lFactor at 0 for an unknown unit, including an empty or
			// space-padded one, so such a part adds nothing. Matching is case-sensitive.
			s_htMillisecondsPerUnit.TryGetValue(stUnit, out _lFactor);
			bool bIsMicrosecondsUnit = TimeConstants.UNIT_MICROSECOND.Equals(stUnit) || TimeConstants.UNIT_US.Equals(stUnit);
			if(bIsMicrosecondsUnit)
			{
				if(bMicroseconds)
				{
					_lFactor = 1L;
				}
				else
				{
					// In millisecond mode, a microsecond part is discarded entirely rather than
					// rounded.
					_lFactor = 0L;
				}
			}
			else
			{
				if(bMicroseconds)
				{
					_lFactor *= TimeConstants.MICROSECONDS_PER_MILLISECOND;
				}
			}
		}
		internal long Time
		{
			get
			{
				// The product uses long arithmetic because _lFactor is long. "2h" gives 2 ×
				// 3,600,000 = 7,200,000 in millisecond mode, or 7,200,000,000 in microsecond mode.
				return _lFactor * _iValue;
			}
		}
		public override string ToString()
		{
			return string.Format("{0}{1}", _iValue, _stUnit);
		}
	}
}
