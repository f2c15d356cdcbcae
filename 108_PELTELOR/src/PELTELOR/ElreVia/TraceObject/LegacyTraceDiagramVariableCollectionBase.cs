using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// The variables of a diagram of an old-style trace: the list members are the legacy
    /// collections' own; CreateVar makes the diagram variable that refers to a record variable.
    /// </summary>
    abstract class LegacyTraceDiagramVariableCollectionBase : ITraceDiagramVariableCollection
    {
        public abstract ITraceDiagramVariable this[int index] { get; set; }
        public abstract int Count { get; }
        public bool IsReadOnly { get { return false; } }
        public abstract void Add(ITraceDiagramVariable item);
        public abstract void Clear();
        public abstract bool Contains(ITraceDiagramVariable item);
        public abstract void CopyTo(ITraceDiagramVariable[] array, int arrayIndex);
        public abstract IEnumerator<ITraceDiagramVariable> GetEnumerator();
        public abstract int IndexOf(ITraceDiagramVariable item);
        public abstract void Insert(int index, ITraceDiagramVariable item);
        public abstract bool Remove(ITraceDiagramVariable item);
        public abstract void RemoveAt(int index);

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public ITraceDiagramVariable CreateVar(ITraceVariable traceVar)
        {
            return new TraceDiagramVariable(traceVar.guid);
        }
    }
}
