// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Components
{
    public class TOU
    {
        public static object ParseExpression(string stExp)
        {
            throw new NotImplementedException();
        }
        public static bool IsPointerDeref(string stVariableName, out string stIsBitAccess)
        {
            throw new NotImplementedException();
        }

        public static IEnumerable<string> GetPointerDerefs(object stVariableName)
        {
            throw new NotImplementedException();
        }

        public static bool ContainsPointerDeref(string stVariableName)
        {
            throw new NotImplementedException();
        }

        public static string Conjunction(List<string> conds)
        {
            throw new NotImplementedException();
        }

        public static List<string> GetRecordGuards(object stCondition, object variableList, Version arg2)
        {
            throw new NotImplementedException();
        }

        public static IECExprInfo GetIECExprInfo(object stVariableName, object parentObjectGuid)
        {
            throw new NotImplementedException();
        }
    }
}
