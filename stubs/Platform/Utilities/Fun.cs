// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.FPlot;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.Utilities
{
    public static class Fun
    {
        public static bool IsEmpty(this System.Collections.IEnumerable sequence)
        {
            return !sequence.GetEnumerator().MoveNext();
        }

        public static bool IsEmpty<T>(this IEnumerable<T> sequence)
        {
            using (IEnumerator<T> e = sequence.GetEnumerator())
                return !e.MoveNext();
        }

        public static int Count<T>(IEnumerable<T> sequence)
        {
            return Count((System.Collections.IEnumerable)sequence);
        }

        public static int Count(System.Collections.IEnumerable sequence)
        {
            int n = 0;
            foreach (object x in sequence)
                n++;
            return n;
        }

        public static T First<T>(IEnumerable<T> sequence)
        {
            foreach (T x in sequence)
                return x;
            throw new InvalidOperationException("The sequence is empty.");
        }

        public static bool Exists<T>(this IEnumerable<T> sequence, Fun1<T, bool> pred)
        {
            foreach (T x in sequence)
                if (pred(x))
                    return true;
            return false;
        }

        /// <summary>The first element that fulfils the predicate, else the default.</summary>
        public static T Find<T>(Fun1<T, bool> pred, IEnumerable<T> sequence)
        {
            foreach (T x in sequence)
                if (pred(x))
                    return x;
            return default(T);
        }

        /// <summary>The index of the first element that fulfils the predicate, else -1.</summary>
        public static int FindFirstIdx<T>(Fun1<T, bool> pred, IEnumerable<T> sequence)
        {
            int i = 0;
            foreach (T x in sequence)
            {
                if (pred(x))
                    return i;
                i++;
            }
            return -1;
        }

        /// <summary>The index of the first element equal to the value, else -1.</summary>
        public static int FindFirstEqIdx<T>(T value, IEnumerable<T> sequence)
        {
            return FindFirstIdx(x => EqualityComparer<T>.Default.Equals(x, value), sequence);
        }

        /// <summary>The results of f for each element; the second argument only names the result type.</summary>
        public static IEnumerable<T2> Map<T1, T2>(Fun1<T1, T2> f, T2 witness, IEnumerable<T1> sequence)
        {
            return Map<T1, T2>(x => f(x), sequence);
        }

        public static T Foldl1<T>(IEnumerable<T> sequence, Fun2<T, T, T> f)
        {
            bool bFirst = true;
            T acc = default(T);
            foreach (T x in sequence)
            {
                acc = bFirst ? x : f(acc, x);
                bFirst = false;
            }
            if (bFirst)
                throw new InvalidOperationException("The sequence is empty.");
            return acc;
        }

        public static TAcc Foldl<T, TAcc>(IEnumerable<T> sequence, Fun2<TAcc, T, TAcc> f, TAcc init)
        {
            TAcc acc = init;
            foreach (T x in sequence)
                acc = f(acc, x);
            return acc;
        }

        public static IList<T> Tuple<T>(params T[] elements)
        {
            return new List<T>(elements);
        }

        /// <summary>The sequences one after the other, read as they are asked for (the last may be endless).</summary>
        public static IEnumerable<T> Join<T>(params IEnumerable<T>[] sequences)
        {
            foreach (IEnumerable<T> sequence in sequences)
                foreach (T x in sequence)
                    yield return x;
        }

        public static IEnumerable<T> DropN<T>(int n, IEnumerable<T> sequence)
        {
            List<T> result = new List<T>();
            foreach (T x in sequence)
                if (n-- <= 0)
                    result.Add(x);
            return result;
        }

        public static Pair<T1, T2> Pair<T1, T2>(this T1 first, T2 second)
        {
            return new Pair<T1, T2>(first, second);
        }

        /// <summary>The k-th smallest element (from 0) in the order of compare; the elements stay in place.</summary>
        public static T KthElem<T>(IList<T> elements, Fun2<T, T, int> compare, int k)
        {
            List<T> sorted = new List<T>(elements);
            sorted.Sort((a, b) => compare(a, b));
            return sorted[k];
        }

        /// <summary>In a sorted list: the index of the first element not below the value (Count if none).</summary>
        public static int LUB<T>(T value, Fun2<T, T, int> compare, IList<T> sorted)
        {
            int lo = 0, hi = sorted.Count;
            while (lo < hi)
            {
                int mid = lo + (hi - lo) / 2;
                if (compare(sorted[mid], value) < 0)
                    lo = mid + 1;
                else
                    hi = mid;
            }
            return lo;
        }

        /// <summary>In a sorted list: the index of the last element not above the value (-1 if none).</summary>
        public static int GLB<T>(T value, Fun2<T, T, int> compare, IList<T> sorted)
        {
            int lo = 0, hi = sorted.Count;
            while (lo < hi)
            {
                int mid = lo + (hi - lo) / 2;
                if (compare(sorted[mid], value) <= 0)
                    lo = mid + 1;
                else
                    hi = mid;
            }
            return lo - 1;
        }

        /// <summary>The cast from T1 to T2 as a function.</summary>
        public static class Ca<T1, T2>
        {
            public static readonly Func<T1, T2> st = x => (T2)(object)x;
        }

        public static IEnumerable<T> Cast<T>(System.Collections.IEnumerable sequence)
        {
            List<T> result = new List<T>();
            foreach (object x in sequence)
                result.Add((T)x);
            return result;
        }

        public static IEnumerable<T> Join<T>(IEnumerable<T> first, IEnumerable<T> second)
        {
            List<T> result = new List<T>(first);
            result.AddRange(second);
            return result;
        }

        public static IEnumerable<T2> Map<T1, T2>(Fun1<T1, T2> f, IEnumerable<T1> sequence)
        {
            List<T2> result = new List<T2>();
            foreach (T1 x in sequence)
                result.Add(f(x));
            return result;
        }

        public static T[] ToArr<T>(this IEnumerable<T> sequence)
        {
            return new List<T>(sequence).ToArray();
        }

        public static IEnumerable<Pair<T1, T2>> Zip<T1, T2>(IEnumerable<T1> first, IEnumerable<T2> second)
        {
            List<Pair<T1, T2>> result = new List<Pair<T1, T2>>();
            using (IEnumerator<T2> e2 = second.GetEnumerator())
                foreach (T1 x in first)
                {
                    if (!e2.MoveNext())
                        break;
                    result.Add(new Pair<T1, T2>(x, e2.Current));
                }
            return result;
        }

        /// <summary>nCount numbers from nStart on, nStep apart.</summary>
        public static IEnumerable<int> SeqI(int nStart, int nStep, int nCount)
        {
            List<int> result = new List<int>();
            for (int i = 0; i < nCount; i++)
                result.Add(nStart + i * nStep);
            return result;
        }

        /// <summary>The elements for which pred holds, in their order.</summary>
        public static IEnumerable<T> Filter<T>(this Fun1<T, bool> pred, IEnumerable<T> sequence)
        {
            List<T> result = new List<T>();
            foreach (T x in sequence)
                if (pred(x))
                    result.Add(x);
            return result;
        }

        public static bool ForAll<T>(IEnumerable<T> sequence, Fun1<T, bool> pred)
        {
            foreach (T x in sequence)
                if (!pred(x))
                    return false;
            return true;
        }

        public static Fun1<T, bool> Not<T>(Fun1<T, bool> pred)
        {
            return x => !pred(x);
        }

        public static Fun1<T, bool> And<T>(Fun1<T, bool> pred1, Fun1<T, bool> pred2)
        {
            return x => pred1(x) && pred2(x);
        }

        public static T Id<T>(T x)
        {
            return x;
        }

        public static Fun1<T2, TResult> Bind1st<T1, T2, TResult>(Fun2<T1, T2, TResult> f, T1 first)
        {
            return x => f(first, x);
        }

        public static Fun1<T1, TResult> Bind2nd<T1, T2, TResult>(Fun2<T1, T2, TResult> f, T2 second)
        {
            return x => f(x, second);
        }

        /// <summary>The element at index (from 0) in the order of the sequence.</summary>
        public static T Nth<T>(this IEnumerable<T> sequence, int index)
        {
            IList<T> list = sequence as IList<T>;
            if (list != null)
                return list[index];
            foreach (T x in sequence)
                if (index-- == 0)
                    return x;
            throw new ArgumentOutOfRangeException("index");
        }

        public static T Nth<T>(int index, IEnumerable<T> sequence)
        {
            return Nth(sequence, index);
        }

        public static T Last<T>(IEnumerable<T> sequence)
        {
            T last = default(T);
            bool bAny = false;
            foreach (T x in sequence)
            {
                last = x;
                bAny = true;
            }
            if (!bAny)
                throw new InvalidOperationException("The sequence is empty.");
            return last;
        }

        public static IList<T> Reversed<T>(this IEnumerable<T> sequence)
        {
            List<T> result = new List<T>(sequence);
            result.Reverse();
            return result;
        }

        /// <summary>The elements without repeats, each where it first stands.</summary>
        public static IList<T> Unique<T>(this IEnumerable<T> sequence)
        {
            List<T> result = new List<T>();
            HashSet<T> seen = new HashSet<T>();
            foreach (T x in sequence)
                if (seen.Add(x))
                    result.Add(x);
            return result;
        }

        /// <summary>The sequences one after the other.</summary>
        public static IEnumerable<T> Join<T>(this IEnumerable<IEnumerable<T>> sequences)
        {
            foreach (IEnumerable<T> sequence in sequences)
                foreach (T x in sequence)
                    yield return x;
        }

        /// <summary>The first n elements (fewer when the sequence is shorter).</summary>
        public static IEnumerable<T> TakeN<T>(int n, IEnumerable<T> sequence)
        {
            List<T> result = new List<T>();
            if (n <= 0)
                return result;
            foreach (T x in sequence)
            {
                result.Add(x);
                if (result.Count == n)
                    break;
            }
            return result;
        }

        /// <summary>The value, endlessly.</summary>
        public static IEnumerable<T> Rep<T>(T x)
        {
            while (true)
                yield return x;
        }

        /// <summary>x, f(x), f(f(x)), ... up to the first null.</summary>
        public static IEnumerable<T> IterateNull<T>(this T x, Fun1<T, T> f) where T : class
        {
            List<T> result = new List<T>();
            for (T cur = x; cur != null; cur = f(cur))
                result.Add(cur);
            return result;
        }

        /// <summary>The elements sorted by compare; equal elements keep their order.</summary>
        public static IList<T> Sorted<T>(Comparison<T> compare, IEnumerable<T> sequence)
        {
            List<T> result = new List<T>(sequence);
            StableSort(compare, result);
            return result;
        }

        public static IList<T> Sorted<T>(IEnumerable<T> sequence)
        {
            return Sorted(new Comparison<T>(Comparer<T>.Default.Compare), sequence);
        }

        /// <summary>Sorts the list in place by compare; equal elements keep their order.</summary>
        public static void StableSort<T>(Comparison<T> compare, IList<T> list)
        {
            for (int i = 1; i < list.Count; i++)
            {
                T x = list[i];
                int j = i - 1;
                while (j >= 0 && compare(list[j], x) > 0)
                {
                    list[j + 1] = list[j];
                    j--;
                }
                list[j + 1] = x;
            }
        }

        /// <summary>The elements in classes of equivalent ones, in the order each class first appears.</summary>
        public static IList<IList<T>> Partition<T>(Fun2<T, T, bool> equiv, IEnumerable<T> sequence)
        {
            List<IList<T>> result = new List<IList<T>>();
            foreach (T x in sequence)
            {
                IList<T> part = null;
                foreach (IList<T> p in result)
                    if (equiv(p[0], x))
                    {
                        part = p;
                        break;
                    }
                if (part == null)
                {
                    part = new List<T>();
                    result.Add(part);
                }
                part.Add(x);
            }
            return result;
        }

        public static Dictionary<T1, T2> DictFromPairs<T1, T2>(IEnumerable<Pair<T1, T2>> pairs)
        {
            Dictionary<T1, T2> result = new Dictionary<T1, T2>();
            foreach (Pair<T1, T2> p in pairs)
                result[p.first] = p.second;
            return result;
        }

        /// <summary>A collection of count elements read from the sequence.</summary>
        public static ICollection<T> CollFromEnum<T>(int count, IEnumerable<T> sequence)
        {
            List<T> result = new List<T>(count);
            result.AddRange(sequence);
            return result;
        }

        /// <summary>Matches the elements of xs to those of ys by their keys: pairs that match go to
        /// matched, keys only in ys to onlyY, keys only in xs to onlyX.</summary>
        public static void Diff<T1, T2, TKey>(IEnumerable<T1> xs, IEnumerable<T2> ys, Fun1<T1, TKey> keyX, Fun1<T2, TKey> keyY,
            Comparison<TKey> compare, ICollection<T2> onlyY, ICollection<T1> onlyX, ICollection<Pair<T1, T2>> matched)
        {
            List<T2> ysLeft = new List<T2>(ys);
            foreach (T1 x in xs)
            {
                int idx = ysLeft.FindIndex(y => compare(keyX(x), keyY(y)) == 0);
                if (idx < 0)
                    onlyX.Add(x);
                else
                {
                    matched.Add(new Pair<T1, T2>(x, ysLeft[idx]));
                    ysLeft.RemoveAt(idx);
                }
            }
            foreach (T2 y in ysLeft)
                onlyY.Add(y);
        }

        /// <summary>The nodes reached from root, nearest first.</summary>
        public static IEnumerable<T> BFS<T>(T root, Fun1<T, IEnumerable<T>> children)
        {
            List<T> result = new List<T>();
            Queue<T> queue = new Queue<T>();
            queue.Enqueue(root);
            while (queue.Count > 0)
            {
                T x = queue.Dequeue();
                result.Add(x);
                foreach (T c in children(x))
                    queue.Enqueue(c);
            }
            return result;
        }

        public static IEnumerable<T> DFS<T>(T root, Fun1<T, IEnumerable<T>> children)
        {
            return DFS(root, children, DFSOrder.Pre);
        }

        /// <summary>The nodes reached from root, depth first: each before its children (Pre) or after them (Post).</summary>
        public static IEnumerable<T> DFS<T>(T root, Fun1<T, IEnumerable<T>> children, DFSOrder order)
        {
            List<T> result = new List<T>();
            DFS(root, children, order, result);
            return result;
        }

        private static void DFS<T>(T node, Fun1<T, IEnumerable<T>> children, DFSOrder order, List<T> result)
        {
            if (order == DFSOrder.Pre)
                result.Add(node);
            foreach (T c in children(node))
                DFS(c, children, order, result);
            if (order == DFSOrder.Post)
                result.Add(node);
        }

        public enum DFSOrder
        {
            Pre,
            Post,
            ParentNodeFirst = Pre,
            Postorder = Post
        }

    }
}
