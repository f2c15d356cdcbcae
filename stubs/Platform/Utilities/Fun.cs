// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class Fun
    {
        public static System.Collections.IEnumerable Sorted<T>(object cmpElem, object elems)
        {
            throw new System.NotImplementedException();
        }

        public static bool Exists(object msgs, object iDDiffNeedsChange)
        {
            throw new System.NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.IMetaObjectStub> Filter(object notNull, object allVariables)
        {
            throw new System.NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.IMetaObjectStub> Map(object createItem, object invalidSlotObjs)
        {
            throw new System.NotImplementedException();
        }

        public static System.Collections.Generic.IList<object> Tuple<T>()
        {
            throw new System.NotImplementedException();
        }

        public static void Diff(object ioMapping, object ios, System.Action<object> arg2, System.Action<object> arg3, System.Func<string, string, int> cmpStr, object missingIos, object invalidIOMappings, object missingIoMapping)
        {
            throw new System.NotImplementedException();
        }

        public static object Not<T>(object isSpecialOrphanSlotI)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.Core.Objects.IMetaObjectStub Find(object hasObjType, object ioMapping)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.Utilities.IEntry Nth(int index, object groups)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.Utilities.Pair<int, int> Pair(object l, object stCompany)
        {
            throw new System.NotImplementedException();
        }

        public static bool IsEmpty(object secs)
        {
            throw new System.NotImplementedException();
        }

        public static string First(object secs)
        {
            throw new System.NotImplementedException();
        }

        public static System.Collections.Generic.IList<string> Tuple(object modulePath)
        {
            throw new System.NotImplementedException();
        }

        public static string Foldl1(object listStDataCfg, object arg1)
        {
            throw new System.NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<string> Map(object uf, object empty, object m_slotRefs)
        {
            throw new System.NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Utilities.IEntry> Cast<T>(object visualElemList)
        {
            throw new System.NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<string> Join(object entrySpecs, object entrySpecs1)
        {
            throw new System.NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<object> Reversed(object result)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] ToArr(object lstAttributes)
        {
            throw new System.NotImplementedException();
        }

        public static int FindFirstIdx(object arg0, System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.IMetaObjectStub> slots)
        {
            throw new System.NotImplementedException();
        }

        public static System.Collections.IEnumerable DropN(int m_iLevel, System.Collections.Generic.List<string> listCompos)
        {
            throw new System.NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Utilities.Pair<System.Collections.Generic.IList<bool>, bool>> Zip(System.Collections.Generic.IEnumerable<System.Collections.Generic.IList<string>> listVarNames, object arg1)
        {
            throw new System.NotImplementedException();
        }

        public static object Rep(object arg0)
        {
            throw new System.NotImplementedException();
        }

        public static int LUB<T>(ulong arg0, object comp, object ts)
        {
            throw new System.NotImplementedException();
        }

        public static int GLB<T>(object arg0, System.Func<object, object, int> compSamp, System.Collections.Generic.IList<object> m_samples)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.Utilities.Fun1<PELTELOR.ElreVia.Core.LanguageModel.IVariable, bool> And(object filter, PELTELOR.ElreVia.Utilities.Fun1<PELTELOR.ElreVia.Core.Objects.IMetaObjectStub, bool> arg1)
        {
            throw new System.NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Composer.IModuleInstance> IterateNull(object sig, object arg1)
        {
            throw new System.NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.IMetaObjectStub> Join(System.Collections.Generic.IEnumerable<System.Collections.Generic.IEnumerable<object>> tts)
        {
            throw new System.NotImplementedException();
        }

        public static int FindFirstEqIdx(uint pOINTER, object types)
        {
            throw new System.NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<System.Collections.Generic.IList<string>> SeqI(int min, int arg1, int length)
        {
            throw new System.NotImplementedException();
        }

        public static int Count(object stats)
        {
            throw new System.NotImplementedException();
        }

        public static int KthElem<T>(double[] x, System.Func<double, double, int> compare, int arg2)
        {
            throw new System.NotImplementedException();
        }

        public static System.Collections.Generic.ICollection<PELTELOR.ElreVia.Composer.IEmbeddedVisuInfo> CollFromEnum<T>(object numElems, object arg1)
        {
            throw new System.NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<uint> Tuple<T>(int arg0, int arg1, int arg2, int arg3, int arg4, int arg5)
        {
            throw new System.NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<uint> Tuple<T>(int arg0, int arg1, int arg2)
        {
            throw new System.NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<uint> Join(System.Collections.Generic.IEnumerable<uint> a_2_5_2_5_2_5, System.Collections.Generic.IEnumerable<uint> a_2_5_2_5_2_51, System.Collections.Generic.IEnumerable<uint> a1_2_3_10_3_2, System.Collections.Generic.IEnumerable<uint> a2_2_6, System.Collections.Generic.IEnumerable<uint> aCyc2_5)
        {
            throw new System.NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Composer.IModuleInstance> BFS(object mi, object childrenFun)
        {
            throw new System.NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Composer.IModuleInstance> DFS(object mi, object childrenFun, object order)
        {
            throw new System.NotImplementedException();
        }

        public static System.Collections.Generic.Dictionary<string, string> DictFromPairs<T1, T2>(System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Utilities.Pair<PELTELOR.ElreVia.Composer.IModuleInstance, PELTELOR.ElreVia.Composer.IDecl>> mustRefs)
        {
            throw new System.NotImplementedException();
        }

        public static bool ForAll(object tts, object isInputOrStructLocal)
        {
            throw new System.NotImplementedException();
        }

        public static object Join(object inputs, object arg1, object inOuts)
        {
            throw new System.NotImplementedException();
        }

        public static object Bind2nd<T1, T2, T3>(System.Func<PELTELOR.ElreVia.Core.Objects.IMetaObjectStub, string, bool> nameEq, string stObjName)
        {
            throw new System.NotImplementedException();
        }

        public static System.Collections.Generic.IList<int> Sorted<T>(object arg0)
        {
            throw new System.NotImplementedException();
        }

        public static object TakeN(object arg0, object arg1)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.Core.Objects.IMetaObjectStub Last(System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.IMetaObjectStub> arg0)
        {
            throw new System.NotImplementedException();
        }

        public static object Bind1st(PELTELOR.ElreVia.Utilities.Fun2<int, System.Guid, PELTELOR.ElreVia.Core.Objects.IMetaObjectStub> arg0, int nProj)
        {
            throw new System.NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.IMetaObjectStub> DFS(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub root, PELTELOR.ElreVia.Utilities.Fun1<PELTELOR.ElreVia.Core.Objects.IMetaObjectStub, System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.IMetaObjectStub>> arg1)
        {
            throw new System.NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<string> Tuple<T>(string arg0, string arg1, string arg2, string arg3, string arg4)
        {
            throw new System.NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<uint> Join(System.Collections.Generic.IEnumerable<uint> t005, System.Collections.Generic.IEnumerable<uint> t01, System.Collections.Generic.IEnumerable<uint> t02, object arg3)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.FPlot.Interval Foldl(System.Collections.Generic.IList<object> signals, System.Action<object, object> arg1, object arg2)
        {
            throw new System.NotImplementedException();
        }

        public static object Partition<T>(System.Func<PELTELOR.ElreVia.Composer.IModule, PELTELOR.ElreVia.Composer.IModule, bool> equiv, System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Composer.IModule> modules)
        {
            throw new System.NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<string> Unique(object arg0)
        {
            throw new System.NotImplementedException();
        }
        public static System.Func<object, object> Id { get; set; }

        public static object Ca { get; set; }

        public static object Tuple(object arg0, object arg1)
        {
            throw new System.NotImplementedException();
        }

        public static void StableSort(System.Action arg0, System.Collections.Generic.List<object> gis)
        {
            throw new System.NotImplementedException();
        }

        public static object Tuple<T>(PELTELOR.ElreVia.Composer.IEntrySpec arg0, PELTELOR.ElreVia.Composer.IEntrySpec arg1, PELTELOR.ElreVia.Composer.IEntrySpec arg2, PELTELOR.ElreVia.Composer.IEntrySpec arg3)
        {
            throw new System.NotImplementedException();
        }
        public class DFSOrder
        {
            public static PELTELOR.ElreVia.Utilities.Fun.DFSOrder Pre { get; set; }

            public static object ParentNodeFirst { get; set; }

            public static PELTELOR.ElreVia.Utilities.Fun.DFSOrder Post { get; set; }

            public static PELTELOR.ElreVia.Utilities.Fun.DFSOrder Postorder { get; set; }
        }
    }
}
