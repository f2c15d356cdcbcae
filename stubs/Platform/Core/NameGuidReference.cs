// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class NameGuidReference
    {
        public NameGuidReference(Guid gdChild, string stCurrentName)
        {
        }
        public Guid Guid { get; set; }
    }
}
