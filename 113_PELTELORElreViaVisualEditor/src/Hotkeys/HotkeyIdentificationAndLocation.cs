using System;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys {
	
	/// <summary>
	/// Provides location of and identification of HotkeysNode instances.
	/// </summary>
	public class HotkeyIdentificationAndLocation {

		private long _lId;
		private int _iIndex;

		/// <summary>
		/// Creates a new instance of HotkeyIdentificationAndLocation
		/// </summary>
		/// <param name="node">HotkeysNode which shall be identified by the instance.</param>
		/// <exception cref="ArgumentNullException">If node == null.</exception>
		public HotkeyIdentificationAndLocation(HotkeysNode node) {
			if(node == null) {
				throw new ArgumentNullException("node");
			}

			_lId = node.Id;
			// The index is taken once at construction and goes stale if rows are later inserted or
			// removed.
			_iIndex = node.GetIndex(node);
		}

		/// <summary>
		/// The Id of the IHotkeyInput which is behind a HotkeysNode instance.
		/// </summary>
		public long Id {
			get {
				return _lId;
			}
		}

		/// <summary>
		/// The index of the HotkeysNode in the HotkeysModel.
		/// </summary>
		public int Index {
			get {
				return _iIndex;
			}
		}
	}
}
