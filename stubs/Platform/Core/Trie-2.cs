// Stand-in for the platform's trie: values stored under paths of components, the children of a
// node kept in the order of the component comparison.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public class Trie<T1, T2>
    {
        public interface ITrieNode
        {
            T2 Data { get; }
        }

        /// <summary>One step of a depth-first walk: down to the child Compo, up again, or a node's value.</summary>
        public class WalkEvent
        {
            public TrieWalkStep KindOf { get; set; }

            public T1 Compo { get; set; }

            public T2 Data { get; set; }
        }

        class Node : ITrieNode
        {
            public T1 Compo;
            public bool HasData;
            public T2 Data;
            public List<Node> Children = new List<Node>();

            T2 ITrieNode.Data
            {
                get { return Data; }
            }
        }

        private readonly Func<T1, T1, int> m_cmpComponent;
        private Node m_root = new Node();

        public Trie(Func<T1, T1, int> cmpComponent)
        {
            m_cmpComponent = cmpComponent;
        }

        /// <summary>The number of values.</summary>
        public int Count
        {
            get { return CountValues(m_root); }
        }

        static int CountValues(Node node)
        {
            int n = node.HasData ? 1 : 0;
            foreach (Node child in node.Children)
                n += CountValues(child);
            return n;
        }

        Node Child(Node node, T1 compo, bool bCreate)
        {
            int lo = 0, hi = node.Children.Count;
            while (lo < hi)
            {
                int mid = (lo + hi) / 2;
                int c = m_cmpComponent(node.Children[mid].Compo, compo);
                if (c == 0)
                    return node.Children[mid];
                if (c < 0)
                    lo = mid + 1;
                else
                    hi = mid;
            }
            if (!bCreate)
                return null;
            Node nodeNew = new Node { Compo = compo };
            node.Children.Insert(lo, nodeNew);
            return nodeNew;
        }

        /// <summary>The nodes with a value on the way to the path, shortest path first.</summary>
        public IEnumerable<ITrieNode> Prefixes(IEnumerable<T1> components)
        {
            List<ITrieNode> result = new List<ITrieNode>();
            Node node = m_root;
            if (node.HasData)
                result.Add(node);
            foreach (T1 compo in components)
            {
                node = Child(node, compo, false);
                if (node == null)
                    break;
                if (node.HasData)
                    result.Add(node);
            }
            return result;
        }

        /// <summary>Whether the path or one of its prefixes holds a value.</summary>
        public bool ContainsPrefix(IEnumerable<T1> components)
        {
            foreach (ITrieNode node in Prefixes(components))
                return true;
            return false;
        }

        /// <summary>Stores each value under the path followed by its suffix.</summary>
        public void AddSuffixes(IEnumerable<T1> components, IEnumerable<Pair<IList<T1>, T2>> suffixes)
        {
            Node nodeBase = m_root;
            foreach (T1 compo in components)
                nodeBase = Child(nodeBase, compo, true);
            foreach (Pair<IList<T1>, T2> suffix in suffixes)
            {
                Node node = nodeBase;
                foreach (T1 compo in suffix.first)
                    node = Child(node, compo, true);
                node.HasData = true;
                node.Data = suffix.second;
            }
        }

        /// <summary>The depth-first walk: a node's value before its children, each child between Down and Up.</summary>
        public IEnumerable<WalkEvent> GetWalk()
        {
            List<WalkEvent> events = new List<WalkEvent>();
            Walk(m_root, events);
            return events;
        }

        static void Walk(Node node, List<WalkEvent> events)
        {
            if (node.HasData)
                events.Add(new WalkEvent { KindOf = TrieWalkStep.Value, Data = node.Data });
            foreach (Node child in node.Children)
            {
                events.Add(new WalkEvent { KindOf = TrieWalkStep.Down, Compo = child.Compo });
                Walk(child, events);
                events.Add(new WalkEvent { KindOf = TrieWalkStep.Up, Compo = child.Compo });
            }
        }

        /// <summary>
        /// Removes the values at the path and below it and returns them in a trie of their own,
        /// under the same path.
        /// </summary>
        public Trie<T1, T2> ExtractSubtrie(IEnumerable<T1> components)
        {
            Trie<T1, T2> result = new Trie<T1, T2>(m_cmpComponent);
            List<T1> path = new List<T1>(components);
            if (path.Count == 0)
            {
                result.m_root = m_root;
                m_root = new Node();
                return result;
            }
            Node node = m_root;
            Node nodeResult = result.m_root;
            for (int i = 0; i != path.Count - 1; ++i)
            {
                node = Child(node, path[i], false);
                if (node == null)
                    return result;
                nodeResult = result.Child(nodeResult, path[i], true);
            }
            Node sub = Child(node, path[path.Count - 1], false);
            if (sub != null)
            {
                node.Children.Remove(sub);
                nodeResult.Children.Add(sub);
            }
            return result;
        }
    }
}
