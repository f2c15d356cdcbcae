// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class NewEditSoftParameterEnumCW
    {
        public NewEditSoftParameterEnumCW()
        {
        }
        public object DataContext { get; set; }

        public bool? ShowDialog()
        {
            throw new NotImplementedException();
        }
    }
}
