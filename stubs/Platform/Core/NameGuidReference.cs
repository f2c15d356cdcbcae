// Stand-in for the platform's reference to an object by its guid, with the name it had.
using System;

namespace PELTELOR.ElreVia.Core
{
    public class NameGuidReference
    {
        public NameGuidReference(Guid guid, string stName)
        {
            Guid = guid;
            Name = stName;
        }

        public Guid Guid { get; private set; }

        public string Name { get; private set; }
    }
}
