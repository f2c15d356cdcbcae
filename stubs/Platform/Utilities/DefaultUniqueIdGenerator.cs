// Stand-in for the platform's unique id generator: hands out ids not used yet, counting up from 1,
// and stores the used ids as a comma separated list.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities
{
    public class DefaultUniqueIdGenerator
    {
        private readonly SortedSet<long> _used = new SortedSet<long>();
        private long _nNext = 1;

        public long GetNext(bool bMarkAsUsed)
        {
            while (_used.Contains(_nNext))
                _nNext++;
            long nId = _nNext;
            if (bMarkAsUsed)
                Use(nId);
            return nId;
        }

        public void Use(long nId)
        {
            _used.Add(nId);
        }

        public bool IsUsed(long nId)
        {
            return _used.Contains(nId);
        }

        public void Reset()
        {
            _used.Clear();
            _nNext = 1;
        }

        public string StoreToString()
        {
            return string.Join(",", _used);
        }

        public void RestoreFromString(string st)
        {
            Reset();
            if (!string.IsNullOrEmpty(st))
                foreach (string stId in st.Split(','))
                    _used.Add(long.Parse(stId));
        }
    }
}
