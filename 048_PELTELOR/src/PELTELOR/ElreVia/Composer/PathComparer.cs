/*
 * Orders DPath values lexicographically by component through LexComparer. Array-index components
 * are compared numerically, index by index, and sort before named components, while names are
 * compared case-insensitively.
 */
namespace PELTELOR.ElreVia.Composer
{
    using PELTELOR.ElreVia.Utilities;
    using System;
    using System.Collections.Generic;

    internal class PathComparer : IComparer<DPath>
    {
        public int Compare(DPath x, DPath y)
        {
            return LexComparer<string>.Cmp(new Comparison<string>(PathComparer.CmpComponent), x.Components, y.Components);
        }

        /// <summary>
        /// Numeric comparison puts "[2]" before "[10]", which a string comparison would reverse;
        /// two index components with different numbers of indices throw ArgumentException.
        /// </summary>
        public static int CmpComponent(string stC1, string stC2)
        {
            if (stC1.StartsWith("[") && stC2.StartsWith("["))
            {
                List<int> iList = ParseArrayIndexExpression(stC1);
                List<int> iList2 = ParseArrayIndexExpression(stC2);
                if (iList.Count != iList2.Count)
                {
                    throw new ArgumentException("Number of indices differs");
                }
                return LexComparer<int>.Cmp(new Comparison<int>(Comparer<int>.Default.Compare), iList, iList2);
            }
            if (stC1.StartsWith("["))
            {
                return -1;
            }
            if (stC2.StartsWith("["))
            {
                return 1;
            }
            return GenH.StrCmpCI(stC1, stC2);
        }

        /// <summary>
        /// The brackets are stripped and the rest is split on commas, with each piece trimmed; "[]"
        /// or "[ ]" yields an empty list, and any piece that is not an integer, such as "[i]",
        /// throws FormatException.
        /// </summary>
        private static List<int> ParseArrayIndexExpression(string st)
        {
            if ((st.Length < 2) || !st.StartsWith("[") || !st.EndsWith("]"))
            {
                throw new FormatException("Invalid array index expression");
            }
            string[] strArray = st.Substring(1, st.Length - 2).Split(new char[] { ',' });
            if ((strArray.Length == 1) && (strArray[0].Trim() == ""))
            {
                return new List<int>();
            }
            List<int> list = new List<int>(strArray.Length);
            foreach (string str in strArray)
            {
                int item;
                if (!int.TryParse(str.Trim(), out item))
                {
                    throw new FormatException("Invalid array index expression");
                }
                list.Add(item);
            }
            return list;
        }
    }
}
