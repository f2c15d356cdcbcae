// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class AbstractMemoryOptimizableUndoableAction
    {
        public virtual void Dispose() { }

        protected virtual IEnumerable<SwappedObject> GetSwappedObjects() { throw new NotImplementedException(); }

        protected virtual bool DoMerge(IUndoableAction action) { throw new NotImplementedException(); }

        public virtual string Description { get; set; }

        protected virtual object DoRedo() { throw new NotImplementedException(); }

        protected virtual object DoUndo() { throw new NotImplementedException(); }

        public PELTELOR.ElreVia.LanguageModelUtilities.IAPEnvironment APEnvironment { get; set; }
    }
}
