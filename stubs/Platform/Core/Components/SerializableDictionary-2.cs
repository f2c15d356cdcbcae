// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    public class SerializableDictionary<T1, T2>
    {
        public SerializableDictionary()
        {
        }
        public T2 this[T1 softMenuType]
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public void Add(T1 selectedSoftMenuType, T2 metaMacros)
        {
            throw new NotImplementedException();
        }

        public bool ContainsKey(T1 selectedSoftMenuType)
        {
            throw new NotImplementedException();
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }
    }
}
