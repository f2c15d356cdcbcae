/*
 * Holds one set of CANopen feature switches as a value type, with two ways to combine such sets.
 * EnableAll turns every switch on except bConditionalCompile. Merge combines switches in different
 * ways: bConditionalCompile survives only if both sets have it, and every other switch is on if
 * either set has it. Equals compares every switch except bConditionalCompile.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	public struct CANFeatures
	{
		public bool bConditionalCompile;
		public bool bDiagStrings;
		public bool bSyncProducing;
		public bool bSyncPDOs;
		public bool bAsyncPDOs;
		public bool bHeartbeatProducing;
		public bool bHeartbeat;
		public bool bNodeguarding;
		public bool bModularDevices;
		public bool bDeviceScan;
		public bool bTimeProducing;

		/// <summary>
		/// bConditionalCompile is left as it was, so calling this on a default value still leaves
		/// that switch false.
		/// </summary>
		public void EnableAll()
		{
			this.bDiagStrings = true;
			this.bSyncProducing = true;
			this.bSyncPDOs = true;
			this.bAsyncPDOs = true;
			this.bHeartbeatProducing = true;
			this.bHeartbeat = true;
			this.bNodeguarding = true;
			this.bModularDevices = true;
			this.bDeviceScan = true;
			this.bTimeProducing = true;
		}

		/// <summary>
		/// Two values that differ only in bConditionalCompile compare equal, and null or any other
		/// type gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null || !(obj is CANFeatures))
			{
				return false;
			}
			CANFeatures that = (CANFeatures)obj;
			if (that.bAsyncPDOs != this.bAsyncPDOs ||
				that.bDeviceScan != this.bDeviceScan ||
				that.bDiagStrings != this.bDiagStrings ||
				that.bHeartbeat != this.bHeartbeat ||
				that.bHeartbeatProducing != this.bHeartbeatProducing ||
				that.bModularDevices != this.bModularDevices ||
				that.bNodeguarding != this.bNodeguarding ||
				that.bSyncPDOs != this.bSyncPDOs ||
				that.bSyncProducing != this.bSyncProducing ||
				that.bTimeProducing != this.bTimeProducing
				)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Merge never turns a feature switch off. For example, if this has bHeartbeat false and
		/// bConditionalCompile true, and the argument has bHeartbeat true and bConditionalCompile
		/// false, both switches end up reversed: bHeartbeat true and bConditionalCompile false.
		/// </summary>
		public void Merge(CANFeatures features)
		{
			if (!features.bConditionalCompile)
			{
				this.bConditionalCompile = false;
			}
			if (features.bDiagStrings)
			{
				this.bDiagStrings = true;
			}
			if (features.bSyncProducing)
			{
				this.bSyncProducing = true;
			}
			if (features.bSyncPDOs)
			{
				this.bSyncPDOs = true;
			}
			if (features.bAsyncPDOs)
			{
				this.bAsyncPDOs = true;
			}
			if (features.bHeartbeatProducing)
			{
				this.bHeartbeatProducing = true;
			}
			if (features.bHeartbeat)
			{
				this.bHeartbeat = true;
			}
			if (features.bNodeguarding)
			{
				this.bNodeguarding = true;
			}
			if (features.bModularDevices)
			{
				this.bModularDevices = true;
			}
			if (features.bDeviceScan)
			{
				this.bDeviceScan = true;
			}
			if (features.bTimeProducing)
			{
				this.bTimeProducing = true;
			}
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
