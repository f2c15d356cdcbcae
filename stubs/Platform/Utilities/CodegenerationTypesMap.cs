// Stand-in for the platform (declared from what its callers use).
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
            throw new System.NotImplementedException();
        }

        public void LoadFromComments(System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> textListEntries)
        {
            throw new System.NotImplementedException();
        }
    }
}
