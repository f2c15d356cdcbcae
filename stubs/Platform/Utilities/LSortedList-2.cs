// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.Utilities
{
    public class LSortedList<T1, T2>
    {
        public LSortedList(object commonStringComparer)
        {
        }

        public LSortedList()
        {
        }
        public IList<IInputAssistantItem> Values { get; set; }

        public int Count { get; set; }

        public T2 this[T1 iSm]
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public bool TryGetValue(T1 iSm, out T2 entryArray)
        {
            throw new NotImplementedException();
        }

        public void Add(T1 stValue, T2 slaveinfo)
        {
            throw new NotImplementedException();
        }

        public bool ContainsKey(T1 stValue)
        {
            throw new NotImplementedException();
        }

        public int IndexOfKey(T1 key)
        {
            throw new NotImplementedException();
        }
    }
}
