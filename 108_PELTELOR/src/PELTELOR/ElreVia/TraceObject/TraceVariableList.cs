/*
 * Forwards each list member except IsReadOnly to the list given at construction, so indexing,
 * ordering, counts and exceptions are those of that list. Apart from that reference it keeps no
 * state, and the constructor is internal, so only this assembly wraps lists.
 */
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// The variables of a trace record as the record hands them on: a view of the record's own
    /// list, so a change through it changes the record.
    /// </summary>
    class TraceVariableList : ITraceVariableList
    {
        /// <summary>
        /// Kept as the same reference, not a copy, so whoever supplied the list sees each change
        /// made here.
        /// </summary>
        private readonly IList<ITraceVariable> _variables;

        internal TraceVariableList(IList<ITraceVariable> variables)
        {
            _variables = variables;
        }

        public ITraceVariable this[int index] { get { return _variables[index]; } set { _variables[index] = value; } }
        public int Count { get { return _variables.Count; } }
        /// <summary>
        /// Answers false whatever the wrapped list is; if that list is read-only, Add, Insert,
        /// Remove and the setter throw from it instead.
        /// </summary>
        public bool IsReadOnly { get { return false; } }
        public void Add(ITraceVariable item) { _variables.Add(item); }
        public void Clear() { _variables.Clear(); }
        public bool Contains(ITraceVariable item) { return _variables.Contains(item); }
        public void CopyTo(ITraceVariable[] array, int arrayIndex) { _variables.CopyTo(array, arrayIndex); }
        public int IndexOf(ITraceVariable item) { return _variables.IndexOf(item); }
        public void Insert(int index, ITraceVariable item) { _variables.Insert(index, item); }
        public bool Remove(ITraceVariable item) { return _variables.Remove(item); }
        public void RemoveAt(int index) { _variables.RemoveAt(index); }
        /// <summary>
        /// Hands out the wrapped list's own enumerator, so changing the list during a foreach
        /// behaves as it does on that list.
        /// </summary>
        public IEnumerator<ITraceVariable> GetEnumerator() { return _variables.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return _variables.GetEnumerator(); }
    }
}
