/*
 * Wraps a list of diagrams and passes each list operation straight through, so order, index rules
 * and exceptions are those of List<T>. CreateDiagram only makes a diagram; the caller adds it, as
 * TraceRecord.AssureDiagramConfiguration does for the first one.
 */
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// The diagrams of a trace record, in their order, and how they relate to the variables.
    /// </summary>
    [TypeGuid("{09C4E4DE-82A7-4BC3-B8AC-0EED481C722D}")]
    [StorageVersion("3.3.0.0")]
    public class TraceDiagramCollection : GenericObject2, ITraceDiagramCollection
    {
        [DefaultSerialization("Diagrams")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        private List<ITraceDiagram> _diagrams = new List<ITraceDiagram>();
        [DefaultSerialization("CompatibilityOption")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private DiagramCompatibilityOption _compatibilityOption = DiagramCompatibilityOption.Default;

        /// <summary>
        /// An index outside 0 to Count-1 throws ArgumentOutOfRangeException.
        /// </summary>
        public ITraceDiagram this[int iDiag] { get { return _diagrams[iDiag]; } set { _diagrams[iDiag] = value; } }

        public int Count { get { return _diagrams.Count; } }

        public bool IsReadOnly { get { return false; } }

        public DiagramCompatibilityOption CompatibilityOption { get { return _compatibilityOption; } set { _compatibilityOption = value; } }

        public void Add(ITraceDiagram diagram)
        {
            _diagrams.Add(diagram);
        }

        public void Insert(int index, ITraceDiagram diagram)
        {
            _diagrams.Insert(index, diagram);
        }

        public bool Remove(ITraceDiagram diagram)
        {
            return _diagrams.Remove(diagram);
        }

        public void RemoveAt(int index)
        {
            _diagrams.RemoveAt(index);
        }

        public void Clear()
        {
            _diagrams.Clear();
        }

        public int IndexOf(ITraceDiagram diagram)
        {
            return _diagrams.IndexOf(diagram);
        }

        public bool Contains(ITraceDiagram diagram)
        {
            return _diagrams.Contains(diagram);
        }

        public void CopyTo(ITraceDiagram[] array, int arrayIndex)
        {
            _diagrams.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// The new diagram is not added to the collection.
        /// </summary>
        public ITraceDiagram CreateDiagram()
        {
            return new TraceDiagram();
        }

        /// <summary>
        /// Exposes the live list, so changes made through it change the collection.
        /// </summary>
        internal IList<ITraceDiagram> List { get { return _diagrams; } }

        public IEnumerator<ITraceDiagram> GetEnumerator()
        {
            return _diagrams.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _diagrams.GetEnumerator();
        }
    }
}
