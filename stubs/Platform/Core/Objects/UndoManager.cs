// Stand-in for the platform (declared from what its callers use).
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
            throw new System.NotImplementedException();
        }

        public void RestoreState()
        {
            throw new System.NotImplementedException();
        }

        public void DoAction(object copyAct)
        {
            throw new System.NotImplementedException();
        }

        public void CreateSavePoint()
        {
            throw new System.NotImplementedException();
        }

        public void Clear()
        {
            throw new System.NotImplementedException();
        }

        public void Undo()
        {
            throw new System.NotImplementedException();
        }

        public void OptimizeMemoryOneStep()
        {
            throw new System.NotImplementedException();
        }
    }
}
