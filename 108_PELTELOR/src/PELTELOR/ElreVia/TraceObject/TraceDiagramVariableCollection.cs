/*
 * Wraps the ordered list of diagram variables and passes each operation straight through to
 * List<T>, with its index checks and exceptions. A diagram variable is built from a record
 * variable's guid only. AssureDiagramConfiguration compares that guid to decide whether a variable
 * is already shown.
 */
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// The variables a diagram shows, in their order; CreateVar makes the diagram variable that
    /// refers to a record variable.
    /// </summary>
    [TypeGuid("{732A698E-182D-4C08-BE90-B42C1A34EBAE}")]
    [StorageVersion("3.3.0.0")]
    public class TraceDiagramVariableCollection : GenericObject2, ITraceDiagramVariableCollection
    {
        [DefaultSerialization("Variables")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        private List<ITraceDiagramVariable> _variables = new List<ITraceDiagramVariable>();

        public ITraceDiagramVariable this[int index] { get { return _variables[index]; } set { _variables[index] = value; } }

        public int Count { get { return _variables.Count; } }

        public bool IsReadOnly { get { return false; } }

        public void Add(ITraceDiagramVariable item)
        {
            _variables.Add(item);
        }

        public void Insert(int index, ITraceDiagramVariable item)
        {
            _variables.Insert(index, item);
        }

        public bool Remove(ITraceDiagramVariable item)
        {
            return _variables.Remove(item);
        }

        public void RemoveAt(int index)
        {
            _variables.RemoveAt(index);
        }

        public void Clear()
        {
            _variables.Clear();
        }

        public int IndexOf(ITraceDiagramVariable item)
        {
            return _variables.IndexOf(item);
        }

        public bool Contains(ITraceDiagramVariable item)
        {
            return _variables.Contains(item);
        }

        public void CopyTo(ITraceDiagramVariable[] array, int arrayIndex)
        {
            _variables.CopyTo(array, arrayIndex);
        }

        public ITraceDiagramVariable CreateVar(ITraceVariable traceVar)
        {
            // Takes only traceVar.guid, so a null traceVar throws NullReferenceException. The
            // result is not added to this collection.
            return new TraceDiagramVariable(traceVar.guid);
        }

        public IEnumerator<ITraceDiagramVariable> GetEnumerator()
        {
            return _variables.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _variables.GetEnumerator();
        }
    }
}
