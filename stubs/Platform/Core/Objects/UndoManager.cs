// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class UndoManager
    {
        public UndoManager()
        {
        }

        public UndoManager(object arg0)
        {
        }
        public bool Dirty { get; set; }

        public bool InRedo { get; set; }

        public bool InUndo { get; set; }

        public bool InCompoundAction { get; set; }

        public void Finish()
        {
            throw new NotImplementedException();
        }

        public void RestoreState()
        {
            throw new NotImplementedException();
        }

        public void DoAction(object copyAct)
        {
            throw new NotImplementedException();
        }

        public void CreateSavePoint()
        {
            throw new NotImplementedException();
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public void Undo()
        {
            throw new NotImplementedException();
        }

        public void OptimizeMemoryOneStep()
        {
            throw new NotImplementedException();
        }
    }
}
