// Stand-in for the platform's relocation list of compiled code: the code offsets of the words that
// hold a data address (its area) or the address of a called POU (its signature), which the
// download adds the base address of the area to. It is stored with the compiled code (this
// stand-in's type guid).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    [TypeGuid("{102d376d-2b14-4054-a51d-20d770c13296}")]
    public class RelocationList : GenericObject2, IRelocationList, IRiscRelocationList
    {
        readonly List<Relocation> _relocations = new List<Relocation>();

        /// <summary>Each relocation as its area, offset and called signature (-1 for data), in a row.</summary>
        [DefaultSerialization("Relocations")]
        int[] Relocations
        {
            get { return _relocations.SelectMany(r => new[] { r.Area, r.Offset, r is DirectCallRelocation ? r.SignatureId : -1 }).ToArray(); }
            set
            {
                _relocations.Clear();
                for (int i = 0; value != null && i + 2 < value.Length; i += 3)
                {
                    if (value[i + 2] >= 0)
                        AddCallRelocation(value[i], value[i + 1], value[i + 2]);
                    else
                        AddRelocation(value[i], value[i + 1]);
                }
            }
        }

        public void AddRelocation(int iArea, int nOffset)
        {
            _relocations.Add(new Relocation(iArea, nOffset, -1));
        }

        public void AddCallRelocation(int iArea, int nOffset, int nSignatureId)
        {
            _relocations.Add(new DirectCallRelocation(iArea, nOffset, nSignatureId));
        }

        /// <summary>Moves every relocation by the offset (of the code it now sits in).</summary>
        public void AddOffset(int nOffset)
        {
            foreach (Relocation relocation in _relocations)
                relocation.Offset += nOffset;
        }

        public void Merge(IRelocationList irl)
        {
            foreach (IRelocation relocation in irl)
                _relocations.Add(((Relocation)relocation).Copy());
        }

        public IRelocationList Duplicate()
        {
            var copy = new RelocationList();
            copy.Merge(this);
            return copy;
        }

        public int Count
        {
            get { return _relocations.Count; }
        }

        public IEnumerator<IRelocation> GetEnumerator()
        {
            foreach (Relocation relocation in _relocations)
                yield return relocation;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
