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
        public static System.Collections.IEnumerable Sorted<T>(object cmpElem, object elems)
        {
            throw new NotImplementedException();
        }

        public static bool Exists(object msgs, object iDDiffNeedsChange)
        {
            throw new NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<IMetaObjectStub> Filter(object notNull, object allVariables)
        {
            throw new NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<IMetaObjectStub> Map(object createItem, object invalidSlotObjs)
        {
            throw new NotImplementedException();
        }

        public static System.Collections.Generic.IList<object> Tuple<T>()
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

        public static IMetaObjectStub Find(object hasObjType, object ioMapping)
        {
            throw new NotImplementedException();
        }

        public static IEntry Nth(int index, object groups)
        {
            throw new NotImplementedException();
        }

        public static Pair<int, int> Pair(object l, object stCompany)
        {
            throw new NotImplementedException();
        }

        public static bool IsEmpty(object secs)
        {
            throw new NotImplementedException();
        }

        public static string First(object secs)
        {
            throw new NotImplementedException();
        }

        public static System.Collections.Generic.IList<string> Tuple(object modulePath)
        {
            throw new NotImplementedException();
        }

        public static string Foldl1(object listStDataCfg, object arg1)
        {
            throw new NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<string> Map(object uf, object empty, object m_slotRefs)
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

        public static IEnumerable<T> Tuple<T>(T a, T b, T c)
        {
            return new T[] { a, b, c };
        }

        public static System.Collections.Generic.IEnumerable<string> Join(object entrySpecs, object entrySpecs1)
        {
            throw new NotImplementedException();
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

        public static int FindFirstIdx(object arg0, System.Collections.Generic.IEnumerable<IMetaObjectStub> slots)
        {
            throw new NotImplementedException();
        }

        public static System.Collections.IEnumerable DropN(int m_iLevel, List<string> listCompos)
        {
            throw new NotImplementedException();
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

        public static int LUB<T>(ulong arg0, object comp, object ts)
        {
            throw new NotImplementedException();
        }

        public static int GLB<T>(object arg0, Func<object, object, int> compSamp, System.Collections.Generic.IList<object> m_samples)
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

        public static System.Collections.Generic.IEnumerable<IMetaObjectStub> Join(System.Collections.Generic.IEnumerable<System.Collections.Generic.IEnumerable<object>> tts)
        {
            throw new NotImplementedException();
        }

        public static int FindFirstEqIdx(uint pOINTER, object types)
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

        public static int Count(object stats)
        {
            throw new NotImplementedException();
        }

        public static int KthElem<T>(double[] x, Func<double, double, int> compare, int arg2)
        {
            throw new NotImplementedException();
        }

        public static System.Collections.Generic.ICollection<IEmbeddedVisuInfo> CollFromEnum<T>(object numElems, object arg1)
        {
            throw new NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<uint> Tuple<T>(int arg0, int arg1, int arg2, int arg3, int arg4, int arg5)
        {
            throw new NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<uint> Tuple<T>(int arg0, int arg1, int arg2)
        {
            throw new NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<uint> Join(System.Collections.Generic.IEnumerable<uint> a_2_5_2_5_2_5, System.Collections.Generic.IEnumerable<uint> a_2_5_2_5_2_51, System.Collections.Generic.IEnumerable<uint> a1_2_3_10_3_2, System.Collections.Generic.IEnumerable<uint> a2_2_6, System.Collections.Generic.IEnumerable<uint> aCyc2_5)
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

        public static System.Collections.Generic.IEnumerable<string> Tuple<T>(string arg0, string arg1, string arg2, string arg3, string arg4)
        {
            throw new NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<uint> Join(System.Collections.Generic.IEnumerable<uint> t005, System.Collections.Generic.IEnumerable<uint> t01, System.Collections.Generic.IEnumerable<uint> t02, object arg3)
        {
            throw new NotImplementedException();
        }

        public static Interval Foldl(System.Collections.Generic.IList<object> signals, Action<object, object> arg1, object arg2)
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

        public static object Ca { get; set; }

        public static object Tuple(object arg0, object arg1)
        {
            throw new NotImplementedException();
        }

        public static void StableSort(Action arg0, List<object> gis)
        {
            throw new NotImplementedException();
        }

        public static object Tuple<T>(IEntrySpec arg0, IEntrySpec arg1, IEntrySpec arg2, IEntrySpec arg3)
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
