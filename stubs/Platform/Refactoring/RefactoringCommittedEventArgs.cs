// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    public class RefactoringCommittedEventArgs : EventArgs
    {
        public object[] Operation { get; set; }
    }
}
