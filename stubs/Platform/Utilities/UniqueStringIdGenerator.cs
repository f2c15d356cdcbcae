// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections;

namespace PELTELOR.ElreVia.Utilities
{
    public class UniqueStringIdGenerator
    {
        public UniqueStringIdGenerator(LHashSet<string> usedVariableNames)
        {
        }
        public bool IsEmpty { get; set; }

        public IEnumerable GetSorted()
        {
            throw new NotImplementedException();
        }

        public string GetOrGenerateUniqueIdFor(string encoded)
        {
            throw new NotImplementedException();
        }
    }
}
