// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class AbstractPasteOrMergeOperation
    {
        protected virtual void EditPastedObjectsByPastingEvent() { }

        protected virtual Guid GetNewParentObjectGuid(ISVObjectStreamEntry entry) { throw new NotImplementedException(); }

        public object _structuredView { get; set; }

        public object _pastedObjects { get; set; }

        public IDebug Debug { get; set; }

        protected AbstractPasteOrMergeOperation(object structuredView, ObjectStream objectStream, StructuredViewPasteNodeEventHandler progressHandler, StructuredViewPasteConflictEventHandler conflictHandler, StructuredViewPasteSkipEventHandler skipHandler, PasteFolderHandling alwaysPaste)
        {
        }
        public void Execute()
        {
            throw new NotImplementedException();
        }
    }
}
