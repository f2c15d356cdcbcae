// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class AbstractPasteOrMergeOperation
    {
        protected virtual void EditPastedObjectsByPastingEvent() { }

        protected virtual System.Guid GetNewParentObjectGuid(PELTELOR.ElreVia.Core.Objects.ISVObjectStreamEntry entry) { throw new System.NotImplementedException(); }

        public object _structuredView { get; set; }

        public object _pastedObjects { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IDebug Debug { get; set; }

        protected AbstractPasteOrMergeOperation(object structuredView, PELTELOR.ElreVia.Core.Objects.ObjectStream objectStream, PELTELOR.ElreVia.Core.Objects.StructuredViewPasteNodeEventHandler progressHandler, PELTELOR.ElreVia.Core.Objects.StructuredViewPasteConflictEventHandler conflictHandler, PELTELOR.ElreVia.Core.Objects.StructuredViewPasteSkipEventHandler skipHandler, PELTELOR.ElreVia.Core.Objects.PasteFolderHandling alwaysPaste)
        {
        }
        public void Execute()
        {
            throw new System.NotImplementedException();
        }
    }
}
