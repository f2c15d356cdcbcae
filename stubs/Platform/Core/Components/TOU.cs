// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class TOU
    {
        public static object ParseExpression(string stExp)
        {
            throw new System.NotImplementedException();
        }
        public static bool IsPointerDeref(string stVariableName, out string stIsBitAccess)
        {
            throw new System.NotImplementedException();
        }

        public static System.Collections.Generic.IEnumerable<string> GetPointerDerefs(object stVariableName)
        {
            throw new System.NotImplementedException();
        }

        public static bool ContainsPointerDeref(string stVariableName)
        {
            throw new System.NotImplementedException();
        }

        public static string Conjunction(System.Collections.Generic.List<string> conds)
        {
            throw new System.NotImplementedException();
        }

        public static System.Collections.Generic.List<string> GetRecordGuards(object stCondition, object variableList, System.Version arg2)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.Core.IECExprInfo GetIECExprInfo(object stVariableName, object parentObjectGuid)
        {
            throw new System.NotImplementedException();
        }
    }
}
