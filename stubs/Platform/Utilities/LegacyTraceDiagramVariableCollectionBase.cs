// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class LegacyTraceDiagramVariableCollectionBase
    {
        public virtual void RemoveAt(int index) { }

        public virtual bool Remove(PELTELOR.ElreVia.TraceObject.ITraceDiagramVariable item) { throw new System.NotImplementedException(); }

        public virtual void Insert(int index, PELTELOR.ElreVia.TraceObject.ITraceDiagramVariable item) { }

        public virtual int IndexOf(PELTELOR.ElreVia.TraceObject.ITraceDiagramVariable item) { throw new System.NotImplementedException(); }

        public virtual System.Collections.Generic.IEnumerator<PELTELOR.ElreVia.TraceObject.ITraceDiagramVariable> GetEnumerator() { throw new System.NotImplementedException(); }

        public virtual void CopyTo(PELTELOR.ElreVia.TraceObject.ITraceDiagramVariable[] array, int arrayIndex) { }

        public virtual bool Contains(PELTELOR.ElreVia.TraceObject.ITraceDiagramVariable item) { throw new System.NotImplementedException(); }

        public virtual void Clear() { }

        public virtual void Add(PELTELOR.ElreVia.TraceObject.ITraceDiagramVariable item) { }

        public virtual int Count { get; set; }

        public virtual PELTELOR.ElreVia.TraceObject.ITraceDiagramVariable this[int index] { get { throw new System.NotImplementedException(); } set { } }

        public PELTELOR.ElreVia.TraceObject.ITraceDiagramVariable CreateVar(PELTELOR.ElreVia.TraceObject.ITraceVariable traceVar)
        {
            throw new System.NotImplementedException();
        }
    }
}
