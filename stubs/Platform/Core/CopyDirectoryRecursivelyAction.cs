// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class CopyDirectoryRecursivelyAction
    {
        public CopyDirectoryRecursivelyAction(string stOldPath, string stNewPath)
        {
        }

        public CopyDirectoryRecursivelyAction(string strTempFolder, string strTempFolder1, bool arg2)
        {
        }
        public void Undo()
        {
            throw new NotImplementedException();
        }

        public void Redo()
        {
            throw new NotImplementedException();
        }
    }
}
