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
        public static bool IsEmpty(System.Collections.IEnumerable sequence)
        {
            return !sequence.GetEnumerator().MoveNext();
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

        public static bool Exists<T>(IEnumerable<T> sequence, Fun1<T, bool> pred)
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

        public static System.Collections.IEnumerable Sorted<T>(object cmpElem, object elems)
        {
            throw new NotImplementedException();
        }

        public static void Diff(object ioMapping, object ios, Action<object> arg2, Action<object> arg3, Func<string, string, int> cmpStr, object missingIos, object invalidIOMappings, object missingIoMapping)
        {
            throw new NotImplementedException();
        }

        public static object Not<T>(object isSpecialOrphanSlotI)
        {
            throw new NotImplementedException();
        }

        public static IEntry Nth(int index, object groups)
        {
            throw new NotImplementedException();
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

        public static System.Collections.Generic.IEnumerable<object> Reversed(object result)
        {
            throw new NotImplementedException();
        }

        public static IEnumerable<T2> Map<T1, T2>(Func<T1, T2> f, IEnumerable<T1> sequence)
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

        public static object Rep(object arg0)
        {
            throw new NotImplementedException();
        }

        public static Fun1<IVariable, bool> And(object filter, Fun1<IMetaObjectStub, bool> arg1)
        {
            throw new NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<IModuleInstance> IterateNull(object sig, object arg1)
        {
            throw new NotImplementedException();
        }

        /// <summary>nCount numbers from nStart on, nStep apart.</summary>
        public static IEnumerable<int> SeqI(int nStart, int nStep, int nCount)
        {
            List<int> result = new List<int>();
            for (int i = 0; i < nCount; i++)
                result.Add(nStart + i * nStep);
            return result;
        }

        public static System.Collections.Generic.ICollection<IEmbeddedVisuInfo> CollFromEnum<T>(object numElems, object arg1)
        {
            throw new NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<IModuleInstance> BFS(object mi, object childrenFun)
        {
            throw new NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<IModuleInstance> DFS(object mi, object childrenFun, object order)
        {
            throw new NotImplementedException();
        }

        public static Dictionary<string, string> DictFromPairs<T1, T2>(System.Collections.Generic.IEnumerable<Pair<IModuleInstance, IDecl>> mustRefs)
        {
            throw new NotImplementedException();
        }

        public static bool ForAll(object tts, object isInputOrStructLocal)
        {
            throw new NotImplementedException();
        }

        public static object Join(object inputs, object arg1, object inOuts)
        {
            throw new NotImplementedException();
        }

        public static object Bind2nd<T1, T2, T3>(Func<IMetaObjectStub, string, bool> nameEq, string stObjName)
        {
            throw new NotImplementedException();
        }

        public static System.Collections.Generic.IList<int> Sorted<T>(object arg0)
        {
            throw new NotImplementedException();
        }

        public static object TakeN(object arg0, object arg1)
        {
            throw new NotImplementedException();
        }

        public static IMetaObjectStub Last(System.Collections.Generic.IEnumerable<IMetaObjectStub> arg0)
        {
            throw new NotImplementedException();
        }

        public static object Bind1st(Fun2<int, Guid, IMetaObjectStub> arg0, int nProj)
        {
            throw new NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<IMetaObjectStub> DFS(IMetaObjectStub root, Fun1<IMetaObjectStub, System.Collections.Generic.IEnumerable<IMetaObjectStub>> arg1)
        {
            throw new NotImplementedException();
        }

        public static object Partition<T>(Func<IModule, IModule, bool> equiv, System.Collections.Generic.IEnumerable<IModule> modules)
        {
            throw new NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<string> Unique(object arg0)
        {
            throw new NotImplementedException();
        }
        public static Func<object, object> Id { get; set; }

        public static void StableSort(Action arg0, List<object> gis)
        {
            throw new NotImplementedException();
        }

        public class DFSOrder
        {
            public static Fun.DFSOrder Pre { get; set; }

            public static object ParentNodeFirst { get; set; }

            public static Fun.DFSOrder Post { get; set; }

            public static Fun.DFSOrder Postorder { get; set; }
        }
    }
}
