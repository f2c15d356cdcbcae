// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class AbstractMemoryOptimizableUndoableAction
    {
        public virtual void Dispose() { }

        protected virtual System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.SwappedObject> GetSwappedObjects() { throw new System.NotImplementedException(); }

        protected virtual bool DoMerge(PELTELOR.ElreVia.Core.Objects.IUndoableAction action) { throw new System.NotImplementedException(); }

        public virtual string Description { get; set; }

        protected virtual object DoRedo() { throw new System.NotImplementedException(); }

        protected virtual object DoUndo() { throw new System.NotImplementedException(); }

        public PELTELOR.ElreVia.LanguageModelUtilities.IAPEnvironment APEnvironment { get; set; }
    }
}
