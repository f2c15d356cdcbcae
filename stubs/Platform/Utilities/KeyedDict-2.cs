// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public class KeyedDict<T1, T2>
    {
        public KeyedDict(Action<object> arg0)
        {
        }
        public int Count { get; set; }

        public IEnumerable<T2> Values { get; set; }

        public void Add(object compiledType, T2 exportedTypeSignature)
        {
            throw new NotImplementedException();
        }

        public bool TryGetValue(object compiledType, out T2 exportedTypeSignature)
        {
            throw new NotImplementedException();
        }

        public void Remove(T1 compilerType)
        {
            throw new NotImplementedException();
        }

        public void Add(T2 callable)
        {
            throw new NotImplementedException();
        }
    }
}
