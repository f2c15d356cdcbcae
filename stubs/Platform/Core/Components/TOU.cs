// Stand-in for the platform's trace object utilities. What needs the compiler's model of an
// expression (its parse tree, its type information) is not here and answers null; the pointer
// dereferences are read from the text of the expression (an operand followed by '^'), and the
// guards of a record are the checks that those pointers are not 0.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Core.Components
{
    public class TOU
    {
        public static object ParseExpression(string stExp)
        {
            return null;
        }

        /// <summary>Whether the expression is one dereferenced pointer (p^); the pointer expression is given back.</summary>
        public static bool IsPointerDeref(string stVariableName, out string stPointer)
        {
            string st = (stVariableName ?? "").Trim();
            stPointer = null;
            if (st.Length < 2 || st.IndexOf('^') != st.Length - 1)
                return false;
            stPointer = st.Substring(0, st.Length - 1).Trim();
            return true;
        }

        /// <summary>The pointer expressions that the expression dereferences, in their order.</summary>
        public static IEnumerable<string> GetPointerDerefs(object stVariableName)
        {
            string st = (string)stVariableName ?? "";
            var result = new List<string>();
            for (int i = st.IndexOf('^'); i >= 0; i = st.IndexOf('^', i + 1))
            {
                int nStart = i;
                while (nStart > 0 && (char.IsLetterOrDigit(st[nStart - 1]) || "_.[]^".IndexOf(st[nStart - 1]) >= 0))
                    nStart--;
                if (nStart < i)
                    result.Add(st.Substring(nStart, i - nStart));
            }
            return result;
        }

        public static bool ContainsPointerDeref(string stVariableName)
        {
            return stVariableName != null && stVariableName.IndexOf('^') >= 0;
        }

        public static string Conjunction(List<string> conds)
        {
            return string.Join(" AND ", conds.Select(c => "(" + c + ")"));
        }

        /// <summary>A check that each pointer dereferenced by the condition or a variable of the record is not 0.</summary>
        public static List<string> GetRecordGuards(object stCondition, object variableList, Version compilerVersion)
        {
            var pointers = new List<string>(GetPointerDerefs(stCondition));
            foreach (ITraceVariable tv in (IEnumerable)variableList)
                pointers.AddRange(GetPointerDerefs(tv.stVariableName));
            return pointers.Distinct().Select(p => p + " <> 0").ToList();
        }

        public static IECExprInfo GetIECExprInfo(object stVariableName, object parentObjectGuid)
        {
            return null;
        }
    }
}
