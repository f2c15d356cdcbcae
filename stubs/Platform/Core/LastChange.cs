// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class LastChange
    {
        public LastChange()
        {
        }
        public int ModCount { get; set; }

        public DateTime Time { get; set; }

        public void Update()
        {
            throw new NotImplementedException();
        }
    }
}
