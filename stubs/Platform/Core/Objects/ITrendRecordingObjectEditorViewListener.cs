// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITrendRecordingObjectEditorViewListener
    {
        string Caption { get; }

        string Description { get; }

        void SetTraceConfigEditor(ITraceConfigEditor traceConfigEditor);

        bool IsEditingSameObject(ITrendRecordingObjectEditorViewListener trendRecordingObjectEditorViewListener);

        void BeforeClose();

        void ExecuteStandardCommand(Guid commandGuid);

        bool CanExecuteStandardCommand(Guid commandGuid);
    }
}
