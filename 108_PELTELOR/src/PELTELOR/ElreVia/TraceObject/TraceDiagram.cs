/*
 * A diagram owns its appearance and its variable collection, both created along with the diagram;
 * only its name can be replaced.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// A diagram of a trace record: its name, look and the variables it shows.
    /// </summary>
    [TypeGuid("{CDD5B8A3-F440-48AD-8462-A55F00C7857C}")]
    [StorageVersion("3.3.0.0")]
    public class TraceDiagram : GenericObject2, ITraceDiagram
    {
        /// <summary>
        /// Empty for new diagrams, including the first one that TraceRecord creates.
        /// </summary>
        [DefaultSerialization("Name")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private string _stName = string.Empty;
        [DefaultSerialization("Appearance")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        private TraceDiagramAppearance _appearance = new TraceDiagramAppearance();
        [DefaultSerialization("Variables")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        private TraceDiagramVariableCollection _variables = new TraceDiagramVariableCollection();

        public string Name { get { return _stName; } set { _stName = value; } }

        /// <summary>
        /// There is no setter: callers change the contents of the appearance and the variable
        /// collection, never the objects themselves.
        /// </summary>
        public ITraceDiagramAppearance Appearance { get { return _appearance; } }

        public ITraceDiagramVariableCollection Variables { get { return _variables; } }

        /// <summary>
        /// Always true for every diagram.
        /// </summary>
        public bool CanRename { get { return true; } }
    }
}
