/*
 * Turns a time span stored as a long into a compact unit string such as "1d2h5m". In microsecond
 * mode, the sub-millisecond remainder is split off first and appended as µs at the end. The
 * remaining milliseconds go through a cascade: GE_Year, then LT_Year, LT_Month, LT_Week and
 * LT_Day. Each step peels off one unit by division and passes the remainder down. The part below a
 * day is broken into clock fields by an external conversion routine, which fills a private
 * SysTimeDate.
 */
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Time
{
	sealed class TimeFormatter
	{
		private IRequiredExternalMethods8 _RequiredExternalMethods8;
		private const short HOUR = 0;
		private const short MINUTE = 1;
		private const short SECOND = 2;
		private const short MILLISECOND = 3;
		private const short MICROSECOND = 4;
		/// <summary>
		/// Receives the fields written by the external conversion. Only hour, minute, second and
		/// millisecond are kept; the year, month and day setters discard their input.
		/// </summary>
		private class SysTimeDate : ISysTimeDate
		{
			private int _iHour;
			internal int Hour { get { return _iHour; } }
			private int _iMinute;
			internal int Minute { get { return _iMinute; } }
			private int _iSecond;
			internal int Second { get { return _iSecond; } }
			private int _iMillisecond;
			internal int Millisecond { get { return _iMillisecond; } }
			public void Set_wyear(int wyear) { }
			public void Set_wmonth(int wmonth) { }
			public void Set_wday(int wday) { }
			public void Set_whour(int whour)
			{
				_iHour = whour;
			}
			public void Set_wminute(int wminute)
			{
				_iMinute = wminute;
			}
			public void Set_wsecond(int wsecond)
			{
				_iSecond = wsecond;
			}
			public void Set_wmilliseconds(int wmilliseconds)
			{
				_iMillisecond = wmilliseconds;
			}
		}
		private bool _bMicroseconds;
		internal TimeFormatter(bool bMicroseconds)
		{
			_bMicroseconds = bMicroseconds;
		}
		/// <summary>
		/// The external methods object is created lazily on first use and then cached for the life
		/// of this formatter.
		/// </summary>
		private IRequiredExternalMethods8 RequiredExternalMethods8
		{
			get
			{
				if(_RequiredExternalMethods8 == null)
				{
					_RequiredExternalMethods8 = APEnvironment.CreateRequiredExternalMethods();
				}
				return _RequiredExternalMethods8;
			}
		}
		/// <summary>
		/// Receives only values below one day. Clock fields are taken from the external converter.
		/// </summary>
		private string GetTimeString_LT_Day(long liTime)
		{
			// Leading units are suppressed by magnitude. Hours appear only from 3,600,000 upward,
			// minutes from 60,000 and seconds from 1,000. Milliseconds appear only for a positive
			// value.
			bool[] abUse = new bool[] {(liTime >= TimeConstants.MILLISECONDS_PER_HOUR), (liTime >= TimeConstants.MILLISECONDS_PER_MINUTE), (liTime >= TimeConstants.MILLISECONDS_PER_SECOND), (liTime > 0), _bMicroseconds};
			long lMicro = 0;
			int[] aiParts = new int[8];
			int nMax = 0;
			SysTimeDate sysTimeDate = new SysTimeDate();
			RequiredExternalMethods8.VisuFctConvertHighResToUtc(liTime, sysTimeDate);
			aiParts[HOUR] = sysTimeDate.Hour;
			aiParts[MINUTE] = sysTimeDate.Minute;
			aiParts[SECOND] = sysTimeDate.Second;
			aiParts[MILLISECOND] = sysTimeDate.Millisecond;
			aiParts[MICROSECOND] = (int)lMicro;
			if(_bMicroseconds)
			{
				nMax = MICROSECOND;
			}
			else
			{
				nMax = MILLISECOND;
			}
			// Walks down from the smallest unit to drop trailing zero fields. For 3,600,000, with
			// fields 1, 0, 0 and 0, nMax ends at HOUR and the result is "1h". With fields 1, 0, 5
			// and 0, it stops at SECOND and gives "1h0m5s", keeping the inner zero.
			while(nMax > 0 && aiParts[nMax] == 0)
			{
				--nMax;
			}
			// A value of 0 trims to HOUR, but abUse[HOUR] is false, so the result is an empty
			// string.
			string stReturn = string.Empty;
			if(nMax >= HOUR && abUse[HOUR])
			{
				stReturn = string.Format("{0}{1}{2}", stReturn, aiParts[HOUR], TimeConstants.UNIT_HOUR);
			}
			if(nMax >= MINUTE && abUse[MINUTE])
			{
				stReturn = string.Format("{0}{1}{2}", stReturn, aiParts[MINUTE], TimeConstants.UNIT_MINUTE);
			}
			if(nMax >= SECOND && abUse[SECOND])
			{
				stReturn = string.Format("{0}{1}{2}", stReturn, aiParts[SECOND], TimeConstants.UNIT_SECOND);
			}
			if(nMax >= MILLISECOND && abUse[MILLISECOND])
			{
				stReturn = string.Format("{0}{1}{2}", stReturn, aiParts[MILLISECOND], TimeConstants.UNIT_MILLISECOND);
			}
			if(_bMicroseconds)
			{
				if(nMax >= MICROSECOND && abUse[MICROSECOND])
				{
					stReturn = string.Format("{0}{1}{2}", stReturn, aiParts[MICROSECOND], TimeConstants.UNIT_MICROSECOND);
				}
			}
			return stReturn;
		}
		private string GetTimeString_LT_Month(long liTime)
		{
			// Weeks are taken first, then the remainder goes to LT_Week. Zero weeks add no prefix.
			long lWeeks = liTime / TimeConstants.MILLISECONDS_PER_WEEK;
			string stWeek = string.Empty;
			liTime %= TimeConstants.MILLISECONDS_PER_WEEK;
			if(lWeeks != 0)
			{
				stWeek = string.Format("{0}{1}", lWeeks, TimeConstants.UNIT_WEEK);
			}
			return stWeek + GetTimeString_LT_Week(liTime);
		}
		/// <summary>
		/// In microsecond mode, the input 90,061,001,005 splits into lMicro 5 and 90,061,001 ms.
		/// That value is at least a day but below a week, so LT_Week emits "1d" and passes
		/// 3,661,001 to LT_Day. The µs suffix is appended last.
		/// </summary>
		internal string GetTimeString(long liTime)
		{
			string stReturn = null;
			long lMicro = 0;
			if(_bMicroseconds)
			{
				lMicro = liTime % TimeConstants.MICROSECONDS_PER_MILLISECOND;
				liTime /= TimeConstants.MICROSECONDS_PER_MILLISECOND;
			}
			if(liTime < TimeConstants.MILLISECONDS_PER_DAY)
			{
				stReturn = GetTimeString_LT_Day(liTime);
			}
			else if(liTime < TimeConstants.MILLISECONDS_PER_WEEK)
			{
				stReturn = GetTimeString_LT_Week(liTime);
			}
			else if(liTime < TimeConstants.MILLISECONDS_PER_MONTH)
			{
				stReturn = GetTimeString_LT_Month(liTime);
			}
			else if(liTime < TimeConstants.MILLISECONDS_PER_YEAR)
			{
				stReturn = GetTimeString_LT_Year(liTime);
			}
			else
			{
				stReturn = GetTimeString_GE_Year(liTime);
			}
			// A zero microsecond remainder adds nothing. In millisecond mode, lMicro stays 0, so
			// this never appends.
			if(lMicro != 0)
			{
				stReturn = string.Format("{0}{1}{2}", stReturn, lMicro, TimeConstants.UNIT_MICROSECOND);
			}
			return stReturn;
		}
		private string GetTimeString_LT_Year(long liTime)
		{
			// For 35 days, there are no months, so LT_Month emits "5w" and the remaining 0 yields
			// empty strings below.
			long lMonth = liTime / TimeConstants.MILLISECONDS_PER_MONTH;
			string stMonth = string.Empty;
			liTime %= TimeConstants.MILLISECONDS_PER_MONTH;
			if(lMonth != 0)
			{
				stMonth = string.Format("{0}{1}", lMonth, TimeConstants.UNIT_MONTH);
			}
			return stMonth + GetTimeString_LT_Month(liTime);
		}
		private string GetTimeString_GE_Year(long liTime)
		{
			// Whole 365-day years are split off here, and the remainder continues into LT_Year.
			long lYear = liTime / TimeConstants.MILLISECONDS_PER_YEAR;
			string stYear = string.Empty;
			liTime %= TimeConstants.MILLISECONDS_PER_YEAR;
			if(lYear != 0)
			{
				stYear = string.Format("{0}{1}", lYear, TimeConstants.UNIT_YEAR);
			}
			return stYear + GetTimeString_LT_Year(liTime);
		}
		private string GetTimeString_LT_Week(long liTime)
		{
			// Whole days are split off, and the remainder below 86,400,000 is formatted by LT_Day.
			long lDay = liTime / TimeConstants.MILLISECONDS_PER_DAY;
			string stDay = string.Empty;
			liTime %= TimeConstants.MILLISECONDS_PER_DAY;
			if(lDay != 0)
			{
				stDay = string.Format("{0}{1}", lDay, TimeConstants.UNIT_DAY);
			}
			return stDay + GetTimeString_LT_Day(liTime);
		}
	}
}
