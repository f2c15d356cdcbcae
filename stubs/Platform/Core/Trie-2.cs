// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class Trie<T1, T2>
    {
        public Trie(System.Func<string, string, int> cmpComponent)
        {
        }
        public int Count { get; set; }

        public System.Collections.Generic.IEnumerable<object> Prefixes(object components)
        {
            throw new System.NotImplementedException();
        }

        public bool ContainsPrefix(object components)
        {
            throw new System.NotImplementedException();
        }

        public void AddSuffixes(object components, System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Utilities.Pair<System.Collections.Generic.IList<T2>, T2>> listVarSetGroup)
        {
            throw new System.NotImplementedException();
        }

        public System.Collections.Generic.IEnumerable<object> GetWalk()
        {
            throw new System.NotImplementedException();
        }
        public interface ITrieNode
        {
            string Data { get; }
        }
        public class WalkEvent
        {
            public PELTELOR.ElreVia.Core.LanguageModel.IVariable Data { get; set; }

            public string Compo { get; set; }

            public object KindOf { get; set; }
        }
    }
}
