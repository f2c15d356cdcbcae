// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class NewEditObjectWithNameCW
    {
        public NewEditObjectWithNameCW()
        {
        }
        public object DataContext { get; set; }

        public bool? ShowDialog()
        {
            throw new NotImplementedException();
        }
    }
}
