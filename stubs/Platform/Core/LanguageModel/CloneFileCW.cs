// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class CloneFileCW
    {
        public CloneFileCW()
        {
        }
        public object DataContext { get; set; }

        public void ShowDialog()
        {
            throw new NotImplementedException();
        }
    }
}
