// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public class Trie<T1, T2>
    {
        public Trie(Func<string, string, int> cmpComponent)
        {
        }
        public int Count { get; set; }

        public IEnumerable<object> Prefixes(object components)
        {
            throw new NotImplementedException();
        }

        public bool ContainsPrefix(object components)
        {
            throw new NotImplementedException();
        }

        public void AddSuffixes(object components, IEnumerable<Pair<IList<T2>, T2>> listVarSetGroup)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<object> GetWalk()
        {
            throw new NotImplementedException();
        }
        public interface ITrieNode
        {
            string Data { get; }
        }
        public class WalkEvent
        {
            public IVariable Data { get; set; }

            public string Compo { get; set; }

            public object KindOf { get; set; }
        }
        public PELTELOR.ElreVia.Core.Trie<T1, T2> ExtractSubtrie(System.Collections.Generic.IEnumerable<T1> components)
        {
            throw new System.NotImplementedException();
        }
    }
}
