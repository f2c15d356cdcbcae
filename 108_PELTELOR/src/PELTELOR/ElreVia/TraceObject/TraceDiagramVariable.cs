using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// A variable shown in a diagram: it refers to a variable of the record by its guid.
    /// </summary>
    [TypeGuid("{BFC4DF12-F46F-4D6B-81A1-5C806AE666C4}")]
    [StorageVersion("3.3.0.0")]
    public class TraceDiagramVariable : GenericObject2, ITraceDiagramVariable
    {
        [DefaultSerialization("RelatedVariable")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private Guid _guidVariable;

        public TraceDiagramVariable()
        {
        }

        public TraceDiagramVariable(Guid guidVariable)
        {
            _guidVariable = guidVariable;
        }

        public Guid RelatedVariableIdentification { get { return _guidVariable; } }

        /// <summary>The record's variable with the related guid, or null.</summary>
        public ITraceVariable GetVariable(ITraceRecord6 traceRecordWorkingCopy)
        {
            foreach (ITraceVariable tv in traceRecordWorkingCopy.VariableList)
                if (tv.guid == _guidVariable)
                    return tv;
            return null;
        }
    }
}
