/*
 * Polls once a second, on a background thread started by the constructor, whether a CodeMeter
 * dongle can be found for each registered firm and product code pair, and raises Changed on the
 * primary thread when that presence flips. StartWatching adds pairs with an unknown state, and the
 * loop's first pass records their state without an event. The dictionary is shared by caller
 * threads and the loop, and each access locks the dictionary itself. The loop stops once the
 * engine's Exiting event sets the exit flag.
 */
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Core;
using System;
using System.Collections.Generic;
using System.Threading;

namespace PELTELOR.ElreVia.LibManObject
{
	internal class DongleWatcherEventArgs : EventArgs
	{
		internal UInt32 FirmCode {get; private set;}
		internal UInt32 ProductCode {get; private set;}

		internal DongleWatcherEventArgs(uint firmCode, uint productCode)
		{
			this.FirmCode = firmCode;
			this.ProductCode = productCode;
		}
	}

	internal class DongleWatcher
	{
		private class Item
		{
			internal UInt32 FirmCode {get; private set;}
			internal UInt32 ProductCode {get; private set;}

			internal Item(UInt32 firmCode, UInt32 productCode)
			{
				this.FirmCode = firmCode;
				this.ProductCode = productCode;
			}

			public override bool Equals(object obj)
			{
				return obj is Item && this.FirmCode == ((Item) obj).FirmCode && this.ProductCode == ((Item) obj).ProductCode;
			}

			public override int GetHashCode()
			{
				// Swapped codes give the same hash, but Equals still tells such pairs apart.
				return (int) (this.FirmCode ^ this.ProductCode);
			}
		}

		private bool _exiting;
		/// <summary>
		/// A null value means the pair has not been polled yet.
		/// </summary>
		private Dictionary<Item, bool?> _licensePresent = new Dictionary<Item, bool?>();

		internal DongleWatcher()
		{
			APEnvironment.Engine.Exiting += OnEngineExiting;
			new Thread(WatchLoop).Start();
		}

		private void OnEngineExiting()
		{
			this._exiting = true;
		}

		internal void StartWatching(uint firmCode, uint productCode)
		{
			lock (this._licensePresent) {
				Item key = new Item(firmCode, productCode);
				// Registering a pair a second time keeps its current state.
				if (!this._licensePresent.ContainsKey(key))
					this._licensePresent.Add(key, null);
			}
		}

		internal void StopWatchingAll()
		{
			lock (this._licensePresent) {
				this._licensePresent.Clear();
			}
		}

		internal event EventHandler<DongleWatcherEventArgs> Changed;

		private void WatchLoop()
		{
			while (!this._exiting) {
				Thread.Sleep(1000);
				Dictionary<Item, bool?> tmp;
				lock (this._licensePresent) {
					// The loop probes a snapshot, so the lock is not held while dongles are
					// searched.
					tmp = new Dictionary<Item,bool?>(this._licensePresent);
				}
				foreach (KeyValuePair<Item, bool?> kvp in tmp) {
					bool isLicensePresent = false;
					// A successful find disposes the dongle at once, and any exception counts as
					// absent.
					try {
						using (CodeMeterDongle.FindByProductCode(kvp.Key.FirmCode, kvp.Key.ProductCode, false, false)) {
							isLicensePresent = true;
						}
					} catch {
					}
					// For example, a pair registered with the dongle plugged in goes from null to
					// true with no event, and a later unplug (true to false) raises Changed.
					if (kvp.Value != null) {
						if (kvp.Value != isLicensePresent) {
							lock (this._licensePresent) {
								this._licensePresent[kvp.Key] = isLicensePresent;
							}
							APEnvironment.Engine.InvokeInPrimaryThread(new Action<DongleWatcherEventArgs>(this.RaiseEvent), new object[] { new DongleWatcherEventArgs(kvp.Key.FirmCode, kvp.Key.ProductCode) }, false);
						}
					} else {
						lock (this._licensePresent) {
							this._licensePresent[kvp.Key] = isLicensePresent;
						}
					}
				}
			}
		}

		private void RaiseEvent(DongleWatcherEventArgs e)
		{
			if (this.Changed != null) {
				this.Changed.Invoke(this, e);
			}
		}
	}
}
