// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Utilities
{
    public class LegacyTraceDiagramVariableCollectionBase
    {
        public virtual void RemoveAt(int index) { }

        public virtual bool Remove(ITraceDiagramVariable item) { throw new NotImplementedException(); }

        public virtual void Insert(int index, ITraceDiagramVariable item) { }

        public virtual int IndexOf(ITraceDiagramVariable item) { throw new NotImplementedException(); }

        public virtual IEnumerator<ITraceDiagramVariable> GetEnumerator() { throw new NotImplementedException(); }

        public virtual void CopyTo(ITraceDiagramVariable[] array, int arrayIndex) { }

        public virtual bool Contains(ITraceDiagramVariable item) { throw new NotImplementedException(); }

        public virtual void Clear() { }

        public virtual void Add(ITraceDiagramVariable item) { }

        public virtual int Count { get; set; }

        public virtual ITraceDiagramVariable this[int index] { get { throw new NotImplementedException(); } set { } }

        public ITraceDiagramVariable CreateVar(ITraceVariable traceVar)
        {
            throw new NotImplementedException();
        }
    }
}
