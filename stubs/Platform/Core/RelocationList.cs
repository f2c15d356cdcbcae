// Stand-in for the platform's relocation list of compiled code: the code offsets of the words that
// hold a data address (its area) or the address of a called POU (its signature), which the
// download adds the base address of the area to.
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public class RelocationList : IRelocationList, IRiscRelocationList
    {
        readonly List<Relocation> _relocations = new List<Relocation>();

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
