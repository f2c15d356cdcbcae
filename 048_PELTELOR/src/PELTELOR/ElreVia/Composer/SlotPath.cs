using System;
using System.Collections.Generic;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer {
    /// <summary>
    /// Immutable path of slot references.
    /// </summary>
    internal class SlotPath {
        
        /// <summary>
        /// A private copy of the refs made in the constructor, so later changes to the caller's
        /// list do not reach this path. It is never empty and never holds null.
        /// </summary>
        private List<SlotRef> m_slotRefs;

        /// <summary>
        /// Initializes a object.
        /// </summary>
        /// <param name="slotRefs">Defines the bindings</param>
        public SlotPath(IList<SlotRef> slotRefs) {
            // A null list or any null element throws ArgumentNullException; an empty list throws
            // ArgumentException.
            if (slotRefs == null || Fun.Exists<SlotRef>(slotRefs, delegate(SlotRef sr) { return sr == null; })) throw new ArgumentNullException("SlotPath");
            if (slotRefs.Count == 0) throw new ArgumentException("Empty slot path");
            m_slotRefs = ListH.Create<SlotRef>(slotRefs);
        }

        /// <summary>
        /// Length of path, number of components/slot references.
        /// </summary>
        public int Count {
            get { return m_slotRefs.Count; }
        }

        /// <summary>
        /// Returns the slot relation.
        /// </summary>
        public IList<SlotRef> Components {
            // Returned as a read-only wrapper, so callers cannot change the path.
            get { return m_slotRefs.AsReadOnly(); }
        }

        /// <summary>
        /// Returns the idx-th slot reference (beginning with 0).
        /// </summary>
        /// <param name="idx">Index of component</param>
        /// <returns>Slot reference at idx-th position</returns>
        public SlotRef this[int idx] {
            get { return m_slotRefs[idx]; }
        }

        /// <summary>
        /// Return string representation of the slot path.
        /// Where the slot ids are separated by ":"
        /// and the index are placed in brackets:
        /// "SlotId[i]:SlotId:SlotId[j]"
        /// <seealso cref="SlotPath.Parse"/>
        /// </summary>
        /// <returns>String representation</returns>
        public override string ToString() {
            // Example: the refs A[2] and B give "A[2]:B", and Parse reads "PLACEHOLDER_A[2]:B"
            // back into an equal path.
            return Fun.Foldl1<string>(Fun.Map<SlotRef, string>(
                delegate(SlotRef sr) { return sr.ToString(); },
                string.Empty, m_slotRefs), GenH.Intersperse(":"));
        }

        public override bool Equals(object obj) {
            SlotPath sp = obj as SlotPath;
            if (sp == null || Count != sp.Count) return false;
            for (int i = 0; i != Count; i++) {
                if (!this[i].Equals(sp[i])) return false;
            }
            return true;
        }

        /// <summary>
        /// XOR ignores component order, so "A:B" and "B:A" get the same hash; Equals still tells
        /// them apart.
        /// </summary>
        public override int GetHashCode() {
            int nHash = 0;
            for (int i = 0; i != Count; i++) {
                nHash = nHash ^ this[i].GetHashCode();
            }
            return nHash;
        }

        /// <summary>
        /// Parse a slot path, see <see cref="SlotPath.ToString"/> for syntax.
        /// </summary>
        /// <param name="st">String representation of slot path</param>
        /// <param name="slotPath">Parsed slot path on success, null otherwise</param>
        /// <returns>true on success, false otherwise</returns>
        public static bool Parse(string st, out SlotPath slotPath) {
            slotPath = null;
            // The prefix match ignores case. Each ':'-separated component must be either an
            // identifier or an identifier followed by [integer].
            if (!st.StartsWith("PLACEHOLDER_", true, System.Globalization.CultureInfo.InvariantCulture)) return false;
            string[] annRef = st.Substring("PLACEHOLDER_".Length).Split(':');
            List<SlotRef> lstSlotRefs = new List<SlotRef>();
            foreach (string st1 in annRef) {
                int nOpenBracket = st1.IndexOf('[');
                if (nOpenBracket == -1 && CompileInfo.IsIECIdent(st1)) {
                    lstSlotRefs.Add(new SlotRef(st1));
                    continue;
                }
                if (nOpenBracket != -1) {
                    string stSlotId = st1.Substring(0, nOpenBracket);
                    if (!CompileInfo.IsIECIdent(stSlotId)) return false;
                    // E.g. "A[3]" gives the id "A" and the index text "3", while "A[3]x" fails
                    // here.
                    if (st1[st1.Length - 1] != ']') return false;
                    string stIdx = st1.Substring(nOpenBracket + 1, st1.Length - nOpenBracket - 2);
                    int idx;
                    // NumberStyles.Integer allows surrounding whitespace and a leading sign, so
                    // "A[-1]" parses here. Checking the range is left to the callers.
                    if (!Int32.TryParse(stIdx, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out idx)) return false;
                    lstSlotRefs.Add(new SlotRef(stSlotId, idx));
                    continue;
                }
                return false;
            }
            if (lstSlotRefs.Count == 0) return false;
            slotPath = new SlotPath(lstSlotRefs);
            return true;
        }

        /// <summary>
        /// Find target <paramref name="miStart"/> (including <paramref name="miStart"/> itself).
        /// A not found module means that the module or the slot is not inside <paramref name="miStart"/>,
        /// or the specified path is malformed.
        /// </summary>
        /// <param name="mrep">Module repository</param>
        /// <param name="miStart">Start slot (e.g. bus coupler in the <tt>local</tt> case)</param>
        /// <param name="slotPath">Slot path (where last one is the own slot)</param>
        /// <returns>Module instance on success, null otherwise (all path elements have to be found)</returns>
        public static IModuleInstance FindTarget(IModuleRepository mrep, IModuleInstance miStart, SlotPath slotPath) {
            IModuleInstance mi = miStart;
            // Follows one path component per step, starting at miStart, and stops with null as
            // soon as a step fails.
            for (int i = slotPath.Count, j = 0; j != i && mi != null; j++) {
                IModule mod = mrep.Find(mi.ModulePath);
                mi = FindSubInstance(mod, mi, slotPath[j]);
            }
            return mi;
        }

        private static IModuleInstance FindSubInstance(IModule md, IModuleInstance mi, SlotRef sr) {
            IModuleSlotDecl msd = ModuleRepository.FindSlot(md, sr.SlotId);
            // A step fails when the slot is missing or is not a Sub slot. It also fails when index
            // and slot kind do not match: a Multi slot needs an index, and any other slot must
            // have none.
            if (msd == null || msd.Ownership != ESlotOwnership.Sub ||
                ((msd.SlotType == ESlotType.Multi) != sr.Index.HasValue)) return null;
            ISlotInstance si = Fun.Find<ISlotInstance>(
                delegate(ISlotInstance si_) { return GenH.StrEqCI(sr.SlotId, si_.SlotId); }, mi.Slots);
            // NOTE: message consistency ensures that this is not >= 2 on SingleModuleSlot
            // in compile time, we are dealing with process objects, hence we have to use compile time semantics here.
            if (msd.SlotType == ESlotType.Single && si.Modules.Count != 0)
                return si.Modules[0].Target;
            // An index at or beyond the number of plugged modules gives null; e.g. with 2 modules,
            // index 2.
            if (msd.SlotType == ESlotType.Multi && sr.Index.Value < si.Modules.Count)
                return si.Modules[sr.Index.Value].Target;
            return null;
        }
    }
}
