// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    public class RefactoringExecutionEventArgs : EventArgs
    {
        public object DestinationProject { get; set; }

        public void MarkAsFailure(object objectGuid, Exception e)
        {
            throw new NotImplementedException();
        }
    }
}
