// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class ChangeDefaultFolderCW
    {
        public ChangeDefaultFolderCW()
        {
        }
        public object DataContext { get; set; }

        public void ShowDialog()
        {
            throw new NotImplementedException();
        }
    }
}
