// Stand-in for the platform (declared from what its callers use): event data carrying one value.
using System;

namespace PELTELOR.ElreVia.Composer
{
    public class EventArgsT<T> : EventArgs
    {
        public EventArgsT(T data)
        {
            Data = data;
        }

        public T Data { get; private set; }
    }
}
