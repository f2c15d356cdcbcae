using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	// The lexicographical extension of some comparison relation.
	// For strings it corresponds to dictionary order.
	/// <summary>
	/// The lexicographical extension of some comparison relation.
	/// For strings it corresponds to dictionary order.
	/// </summary>
	/// <remarks>
	/// Domain: IEnumerable[T], i.e. for example List[T], Array, ICollection[T], Stack[T], IComparable, ...
	/// Order comparer of elements is to be passed on construction
	/// </remarks>
	internal class LexComparer <T> : IComparer <IEnumerable <T>> {

		System.Comparison<T> m_cmp;

		/// <summary>
		/// Create a comparer for lexicographical orders
		/// </summary>
		/// <param name="cmpT">
		/// The relation or order to extend lexicographically.
		/// </param>
		public LexComparer (System.Comparison <T> cmpT) {
			// A null comparison fails at construction, not later in Compare.
			if (cmpT == null)
				throw new ArgumentNullException ("cmpT");
			m_cmp = cmpT;
		}

		public LexComparer (System.Collections.Generic.Comparer <T> cmpT) {
			if (cmpT == null)
				throw new ArgumentNullException ("cmpT");
			m_cmp = new System.Comparison <T> (cmpT.Compare);
		}


		/// <summary>
		/// Lexicographic extension of comparer for tuples given in constructor <seealso cref="LexComparer{T}.LexComparer(Comparison{T})" />
		/// </summary>
		/// <param name="x">Some tuple</param>
		/// <param name="y">Some other tuple</param>
		public int Compare (IEnumerable <T> x, IEnumerable <T> y) {
			return Cmp (m_cmp, x, y);
		}

		/// <summary>
		/// Elements are compared pairwise up to the first difference. A sequence that is a prefix
		/// of the other sorts first. Example: [1, 2] &lt; [1, 2, 3] gives -1. [1, 3] against [1, 2,
		/// 9] gives the sign of cmp(3, 2).
		/// </summary>
		public static int Cmp (System.Comparison<T> cmp, IEnumerable <T> x, IEnumerable <T> y) {
			IEnumerator <T> xEnum = x.GetEnumerator();
			IEnumerator <T> yEnum = y.GetEnumerator();
			bool xMv = xEnum.MoveNext(), yMv = yEnum.MoveNext();
			int result = 0;
			while (xMv && yMv && result == 0) {
				result = cmp (xEnum.Current, yEnum.Current);
				xMv = xEnum.MoveNext();
				yMv = yEnum.MoveNext();
			}
			if (result != 0)
				return result;
			else if (xMv)
				return 1;
			else if (yMv)
				return -1;
			else
				return 0;

		}
	}

	// The lexicographical extension for pairs of comparison relations.
	/// <summary>
	/// The lexicographical extension for pairs of comparison relations.
	/// For string pairs it corresponds to dictionary order.
	/// </summary>
	/// <remarks>
	/// Domain: Pair
	/// </remarks>
	internal class LexComparer <T1, T2> : IComparer <Pair <T1, T2>> {

		System.Comparison<T1> m_cmp1;
		System.Comparison<T2> m_cmp2;

		public LexComparer (System.Comparison<T1> cmpT1, System.Comparison<T2> cmpT2) {
			if (cmpT1 == null)
				throw new ArgumentNullException ("cmpT1");
			if (cmpT2 == null)
				throw new ArgumentNullException ("cmpT2");
			m_cmp1 = cmpT1;
			m_cmp2 = cmpT2;
		}

		/// <param name="cmpT1">
		/// The relation or order to extend lexicographically.
		/// </param>
		public LexComparer (System.Collections.Generic.Comparer <T1> cmpT1, System.Collections.Generic.Comparer <T2> cmpT2) {
			if (cmpT1 == null)
				throw new ArgumentNullException ("cmpT1");
			if (cmpT2 == null)
				throw new ArgumentNullException ("cmpT2");
			m_cmp1 = new System.Comparison <T1> (cmpT1.Compare);
			m_cmp2 = new System.Comparison <T2> (cmpT2.Compare);
		}

		/// <summary>
		/// Lexicographic extension of the comparers for pairs given in the constructor
		/// </summary>
		/// <param name="x">Some tuple</param>
		/// <param name="y">Some other tuple</param>
		public int Compare (Pair <T1, T2> x, Pair <T1, T2> y) {
			return Cmp (m_cmp1, m_cmp2, x, y);
		}

		/// <summary>
		/// The second components are compared only when the first ones are equal.
		/// </summary>
		public static int Cmp (System.Comparison<T1> cmp1, System.Comparison<T2> cmp2, Pair <T1, T2> x, Pair <T1, T2> y) {
			int c0 = cmp1(x.first, y.first);
			if (c0 == 0) {
				return cmp2 (x.second, y.second);
			}
			return c0;
		}
	}

}
