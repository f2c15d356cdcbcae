// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public class CodegenerationTypesMap
    {
        public CodegenerationTypesMap()
        {
        }

        public CodegenerationTypesMap(object typesMap)
        {
        }
        public System.Collections.IEnumerable InternalMap { get; set; }

        public void MergeWith(object typesMap)
        {
            throw new NotImplementedException();
        }

        public void LoadFromComments(List<KeyValuePair<string, string>> textListEntries)
        {
            throw new NotImplementedException();
        }
    }
}
