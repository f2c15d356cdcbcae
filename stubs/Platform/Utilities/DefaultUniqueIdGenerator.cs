// Stand-in for the platform's unique id generator: hands out ids that are not yet used, from 1 up.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities
{
    public class DefaultUniqueIdGenerator
    {
        private readonly HashSet<long> _used = new HashSet<long>();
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

        /// <summary>
        /// The used ids, comma-separated in ascending order.
        /// </summary>
        public string StoreToString()
        {
            return string.Join(",", _used.OrderBy(n => n));
        }

        public void RestoreFromString(string st)
        {
            Reset();
            if (string.IsNullOrEmpty(st))
                return;
            foreach (string stId in st.Split(','))
                Use(long.Parse(stId));
        }
    }
}
