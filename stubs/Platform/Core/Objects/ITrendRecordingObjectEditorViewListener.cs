// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITrendRecordingObjectEditorViewListener
    {
        string Caption { get; }

        string Description { get; }

        void SetTraceConfigEditor(PELTELOR.ElreVia.VisualElem.ITraceConfigEditor traceConfigEditor);

        bool IsEditingSameObject(PELTELOR.ElreVia.Core.Objects.ITrendRecordingObjectEditorViewListener trendRecordingObjectEditorViewListener);

        void BeforeClose();

        void ExecuteStandardCommand(System.Guid commandGuid);

        bool CanExecuteStandardCommand(System.Guid commandGuid);
    }
}
