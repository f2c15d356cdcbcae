using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// The diagrams of a trace record, in their order.
    /// </summary>
    [StorageVersion("3.3.0.0")]
    public class TraceDiagramCollection : GenericObject2, ITraceDiagramCollection
    {
        [DefaultSerialization("Diagrams")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        private List<ITraceDiagram> _diagrams = new List<ITraceDiagram>();

        public ITraceDiagram this[int iDiag] { get { return _diagrams[iDiag]; } }

        public int Count { get { return _diagrams.Count; } }

        public void Add(ITraceDiagram diagram)
        {
            _diagrams.Add(diagram);
        }

        public ITraceDiagram CreateDiagram()
        {
            return new TraceDiagram();
        }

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
