using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// A diagram of a trace record: its name, look and the variables it shows.
    /// </summary>
    [StorageVersion("3.3.0.0")]
    public class TraceDiagram : GenericObject2, ITraceDiagram
    {
        [DefaultSerialization("Name")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private string _stName = string.Empty;
        [DefaultSerialization("Appearance")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        private DiagramSettings _appearance = new DiagramSettings();
        [DefaultSerialization("Variables")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        private List<ITraceDiagramVariable> _variables = new List<ITraceDiagramVariable>();

        public string Name { get { return _stName; } set { _stName = value; } }

        public IArchivable Appearance { get { return _appearance; } }

        public IList<ITraceDiagramVariable> Variables { get { return _variables; } }

        public bool CanRename { get { return true; } }
    }
}
