using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Supports a single windows timer which calls its listeners
	/// at a specified minimum rate.
	/// </summary>
	internal class VisualScheduler
	{
		/// <summary>
		/// A single Windows Forms timer runs at the smallest requested interval. Each client is
		/// called only once its own rate has elapsed since its last call.
		/// </summary>
		public delegate void TimerTickDelegate();

		private List<TimerInfo> _lstActiveClients = new List<TimerInfo>();
		private Timer _timer = new Timer();

		public VisualScheduler()	
		{
			_timer.Tick += OnTimerTick;
		}

		#region public

		/// <summary>
		/// Attaches a client to the timer. The caller will be informed
		/// every iRequestedUpdateRateMs.
		/// </summary>
		/// <param name="iRequestedUpdateRateMs">Minimum update rate in milliseconds.</param>
		/// <param name="callback">The to-be-invoked delegate every <paramref name="iRequestedUpdateRateMs"/></param>
		public void AttachToTimer(int iRequestedUpdateRateMs, TimerTickDelegate callback)
		{
			if (callback == null) { throw new ArgumentNullException("callback"); }

			_lstActiveClients.Add(new TimerInfo(iRequestedUpdateRateMs, callback));
			AdaptTimer();
		}

		/// <summary>
		/// Detaches a client from the timer.
		/// </summary>
		/// <param name="callback">The to detach callback function.</param>
		public void DetachFromTimer(TimerTickDelegate callback)
		{
			if (callback == null) { throw new ArgumentNullException("callback"); }

			// Removes every registration that uses this delegate, including duplicates.
			_lstActiveClients.RemoveAll(delegate(TimerInfo param) { return callback == param.Callback; });
			AdaptTimer();
		}

		#endregion

		#region private

		private void AdaptTimer()
		{
			// With no clients the interval stays at int.MaxValue, but the timer is disabled.
			int iInterval = int.MaxValue;
			foreach (TimerInfo tmplt in _lstActiveClients)
			{
				iInterval = Math.Min(iInterval, tmplt.UpdateRateMs);
			}

			_timer.Interval = iInterval;
			_timer.Enabled = _lstActiveClients.Count > 0;
		}

		private void OnTimerTick(object sender, EventArgs e)
		{
			// the delegate may detach from timer
			long lTicks = DateTime.UtcNow.Ticks;

			// Clients are iterated over a snapshot, and the Contains check skips any client
			// detached by an earlier callback during the same tick.
			TimerInfo[] arrActiveClients = _lstActiveClients.ToArray();
			foreach (TimerInfo ti in arrActiveClients)
			{
				if (!_lstActiveClients.Contains(ti)) { continue; }	// is it still in the timer?
				ti.InvokeIfRequired(lTicks);
			}
		}

		#endregion

		private class TimerInfo
		{
			private int _iRequestedUpdateRateMs;
			private TimerTickDelegate _callback;
			private long _lLastCall;	// ticks

			public TimerInfo(int iRequestedUpdateRateMs, TimerTickDelegate callback)
			{
				Debug.Assert(callback != null);
				Debug.Assert(iRequestedUpdateRateMs > 0);

				_iRequestedUpdateRateMs = iRequestedUpdateRateMs;
				_callback = callback;
			}

			#region internal

			internal int UpdateRateMs { get { return _iRequestedUpdateRateMs; } }
			internal TimerTickDelegate Callback { get { return _callback; } }

			public void InvokeIfRequired(long lTicksNow)
			{
				// The comparison is strict and only as fine as the timer tick. Example: with a 100
				// ms rate on a 100 ms timer, exactly 1,000,000 ticks is not greater, so a call can
				// slip to every other tick. _lLastCall starts at 0, so the first tick always
				// fires.
				if (lTicksNow - _lLastCall > _iRequestedUpdateRateMs * 10000)	// 10000 ticks = 1 ms
				{
					_callback();
					_lLastCall = lTicksNow;
				}
			}

			#endregion
		}
	}
}
