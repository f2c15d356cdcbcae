/*
 * Holds one heartbeat setting; Clone returns a field-by-field copy, and because every field is a
 * value type the copy shares nothing with the original.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public class HeartbeatProperties : System.ICloneable
    {
        public bool    bEnabled;
        public ushort  usNodeID;
        public ushort  usHeartbeatTime;
		public bool    bReadOnly;
		#region ICloneable Members

		public object Clone()
		{
			return this.MemberwiseClone();
		}

		#endregion
    }
}
