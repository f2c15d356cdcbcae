/*
 * Comparers for ordering and matching: LexComparer<T> orders whole sequences lexicographically
 * from an element comparison, LexComparer<T1, T2> orders Pair values by first and then second, and
 * PairEqCmp combines two equality comparers for Pair keys. The constructors taking a Comparer<T>
 * store its Compare method as a Comparison, so both constructor forms end up in the same static
 * Cmp. StrPairEqCmp exposes one shared case-insensitive instance for string pairs.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    #region lexico comparer

    internal class LexComparer<T> : IComparer<IEnumerable<T>>
    {
        private Comparison<T> m_cmp;

        public LexComparer(Comparison<T> cmpT) {
            if (cmpT == null) throw new ArgumentNullException("cmpT");
            m_cmp = cmpT;
        }

        public LexComparer(Comparer<T> cmpT) {
            if (cmpT == null) throw new ArgumentNullException("cmpT");
            m_cmp = cmpT.Compare;
        }

        public int Compare(IEnumerable<T> x, IEnumerable<T> y)
        {
            return Cmp(m_cmp, x, y);
        }

        /// <summary>
        /// Both enumerators advance in lockstep and the loop stops at the first unequal element; if
        /// one sequence is a prefix of the other, the longer one is greater. Tracing [1,2] against
        /// [1,2,3]: two equal steps leave fHasX false and fHasY true, so the result is -1.
        /// </summary>
        public static int Cmp(Comparison<T> cmp, IEnumerable<T> x, IEnumerable<T> y)
        {
            IEnumerator<T> eX = x.GetEnumerator();
            IEnumerator<T> eY = y.GetEnumerator();

            bool fHasX = eX.MoveNext();
            bool fHasY = eY.MoveNext();

            int iComp = 0;
            while (fHasX && fHasY && iComp == 0)
            {
                iComp = cmp(eX.Current, eY.Current);
                fHasX = eX.MoveNext();
                fHasY = eY.MoveNext();
            }

            // A difference found inside the common prefix wins over any length difference.
            if (iComp != 0) return iComp;            
            if (fHasX) return 1;
            if (fHasY) return -1;
            return 0;
        }
    }

    internal class LexComparer<T1, T2> : IComparer<Pair<T1, T2>>
    {
        private Comparison<T1> m_cmp1;
        private Comparison<T2> m_cmp2;

        public LexComparer(Comparison<T1> cmpT1, Comparison<T2> cmpT2)
        {
            if (cmpT1 == null) throw new ArgumentNullException("cmpT1");
            if (cmpT2 == null) throw new ArgumentNullException("cmpT2");
            m_cmp1 = cmpT1;
            m_cmp2 = cmpT2;
        }

        public LexComparer(Comparer<T1> cmpT1, Comparer<T2> cmpT2)
        {
            if (cmpT1 == null) throw new ArgumentNullException("cmpT1");
            if (cmpT2 == null) throw new ArgumentNullException("cmpT2");
            m_cmp1 = cmpT1.Compare;
            m_cmp2 = cmpT2.Compare;
        }

        public int Compare(Pair<T1, T2> x, Pair<T1, T2> y)
        {
            return Cmp(m_cmp1, m_cmp2, x, y);
        }

        public static int Cmp(Comparison<T1> cmp1, Comparison<T2> cmp2,
            Pair<T1, T2> x, Pair<T1, T2> y)
        {
            // The second parts decide only on a tie: (1,"b") against (1,"a") compares "b" with
            // "a", while (0,"z") against (1,"a") returns after the first comparison.
            int iCmp1 = cmp1(x.first, y.first);
            if (iCmp1 == 0)
                return cmp2(x.second, y.second);
            else
                return iCmp1;
        }
    }
    #endregion    
    #region eq comparer

    internal class PairEqCmp<T1, T2> : IEqualityComparer<Pair<T1, T2>>
    {
        private IEqualityComparer<T1> m_eq1;
        private IEqualityComparer<T2> m_eq2;

        public PairEqCmp(IEqualityComparer<T1> eq1, IEqualityComparer<T2> eq2)
        {
            m_eq1 = eq1;
            m_eq2 = eq2;
        }

        public  bool Equals(Pair<T1, T2> x, Pair<T1, T2> y)
        {
            return m_eq1.Equals(x.first, y.first) && m_eq2.Equals(x.second, y.second);
        }
        
        public  int GetHashCode(Pair<T1, T2> obj)
        {
            // Equal pairs get equal hashes as long as each part's comparer hashes consistently
            // with its own equality.
            return m_eq1.GetHashCode(obj.first) ^ m_eq2.GetHashCode(obj.second);
        }
    }

    internal class StrPairEqCmp : PairEqCmp<string, string>
    {
        public static StrPairEqCmp Instance {
            get { return s_inst; }
        }

        /// <summary>
        /// Both parts compare with invariant culture and ignore case, so ("Abc","x") equals
        /// ("aBC","X").
        /// </summary>
        public StrPairEqCmp() : 
            base(StringComparer.InvariantCultureIgnoreCase, StringComparer.InvariantCultureIgnoreCase) { }

        private static StrPairEqCmp s_inst = new StrPairEqCmp();
    }
    #endregion
  
}
