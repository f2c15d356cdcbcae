// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class UniqueStringIdGenerator
    {
        public UniqueStringIdGenerator(PELTELOR.ElreVia.Utilities.LHashSet<string> usedVariableNames)
        {
        }
        public bool IsEmpty { get; set; }

        public System.Collections.IEnumerable GetSorted()
        {
            throw new System.NotImplementedException();
        }

        public string GetOrGenerateUniqueIdFor(string encoded)
        {
            throw new System.NotImplementedException();
        }
    }
}
