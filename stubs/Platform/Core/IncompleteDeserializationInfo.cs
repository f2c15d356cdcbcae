// Stand-in for the platform: tells that an object was read back without all of its data.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public class IncompleteDeserializationInfo
    {
        readonly List<string> _missing = new List<string>();

        /// <summary>The names of the types or values that could not be restored.</summary>
        public IList<string> Missing
        {
            get { return _missing; }
        }

        public static IncompleteDeserializationInfo Unknown()
        {
            return new IncompleteDeserializationInfo();
        }
    }
}
