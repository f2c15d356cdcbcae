using System;
using PELTELOR.ElreVia.Core.Objects;

namespace EvreZo.Common.Plugin
{
    /// <summary>
    /// Keeps a single counter shared by every instance, because the field is static.
    /// </summary>
    public class LocalUniqueIdGenerator : IUniqueIdGenerator
    {
        private static long _nCurrentID = 0;

        #region IUniqueIdGenerator Members

        public long GetNext(bool bMarkAsUsed)
        {
            if (bMarkAsUsed)
                return ++_nCurrentID;
            // Peeks at the next value without reserving it. This is the value the
            // next marking call returns.
            return _nCurrentID + 1;
        }

        public bool IsUsed(long nId)
        {
            //this implementation marks all IDs as used by default
            return (nId <= _nCurrentID);
        }

        public void Reset()
        {
            _nCurrentID = 0;
        }

        public void RestoreFromString(string st)
        {
            // If the text cannot be parsed, the counter is set back to 0.
            if (!Int64.TryParse(st, out _nCurrentID))
                _nCurrentID = 0;
        }

        public string StoreToString()
        {
            return _nCurrentID.ToString();
        }
        
        public void Use(long nId)
        {
            // Overwrites the counter, which can also move it backwards.
            _nCurrentID = nId;
        }

        #endregion
    }
}
