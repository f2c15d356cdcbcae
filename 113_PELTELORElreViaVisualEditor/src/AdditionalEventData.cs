using System;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Holds and wraps additional event data, e.g. click info from the engine, which
	/// is passed to the renderer as .Net byte array.
	/// </summary>
	public class AdditionalEventData
	{
		private byte [] _btData;

		/// <summary>
		/// A new instance of AdditionalEventData, holding and wrapping the given
		/// event data
		/// </summary>
		public AdditionalEventData(byte[] btData)
		{
			_btData = btData;
		}

		/// <summary>
		/// The stored data. This is never null.
		/// </summary>
		public byte[] Data
		{
			// Always returns an array, so callers need no null check; an empty array is allocated
			// on every call without data.
			get{return (_btData != null) ? _btData : new Byte[0];}
		}

		/// <summary>
		/// true if event data is available.
		/// </summary>
		public bool HasData
		{
			// A non-null but empty array counts as no data.
			get {return _btData != null && _btData.Length > 0;}
		}
	}
}
