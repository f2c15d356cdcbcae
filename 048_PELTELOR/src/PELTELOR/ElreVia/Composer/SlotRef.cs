using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer {
    
    /// <summary>
    /// Immutable reference to a slot
    /// </summary>
    internal class SlotRef {

        /// <summary>
        /// The id is not validated here; Parse only builds refs from IEC identifiers.
        /// </summary>
        private string m_stSlotId;
        private int? m_idx;

        /// <summary>
        /// Initialize a new object, designating a single slot.
        /// </summary>
        /// <param name="stSlotId">ID of slot (must be fully qualified)</param>
        public SlotRef(string stSlotId) {
            m_stSlotId = stSlotId;
            m_idx = null;
        }

        /// <summary>
        /// Initialize a new object, designating a multi slot.
        /// </summary>
        /// <param name="stSlotId">ID of slot (must be fully qualified)</param>
        /// <param name="idx">Index</param>
        public SlotRef(string stSlotId, int idx) {
            m_stSlotId = stSlotId;
            m_idx = idx;
        }

        /// <summary>
        /// ID of slot.
        /// </summary>
        public string SlotId {
            get { return m_stSlotId; }
        }

        /// <summary>
        /// If designating a multi slot: index of module in slot.
        /// </summary>
        public int? Index {
            get { return m_idx; }
        }

        /// <summary>
        /// Returns a string representation of the object as:
        /// "SLOTID" or "SLOTID[IDX]".
        /// <seealso cref="SlotPath.Parse"/>
        /// </summary>
        /// <returns>String representation</returns>
        public override string ToString() {
            return m_idx == null ? m_stSlotId :
                string.Format("{0}[{1}]", m_stSlotId, m_idx.Value);
        }

        public override bool Equals(object obj) {
            SlotRef sr = obj as SlotRef;
            // Slot ids are compared ignoring case. Two refs without an index are equal when their
            // ids match.
            return sr != null && (Index == sr.Index || (Index != null && sr.Index != null &&
                Index.Value == sr.Index.Value)) && GenH.StrEqCI(SlotId, sr.SlotId);
        }

        public override int GetHashCode() {
            // Adding 1 keeps index 0 apart from no index. Like Equals, the hash ignores the case
            // of the id.
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(SlotId) ^
                (Index == null ? 0 : (Index.Value + 1));
        }
    }
}
