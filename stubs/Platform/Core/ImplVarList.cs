// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>
    /// Every method throws NotImplementedException in this stub, while the platform's methods
    /// return the string they declare.
    /// </summary>
    public class ImplVarList
    {
        public static string GetImplicitParallelBranchVariableName(string objectName, object id, bool arg2)
        {
            throw new NotImplementedException();
        }

        public static string GetImplicitLegacyBranchVariableName(string objectName, string n)
        {
            throw new NotImplementedException();
        }

        public static string GetImpliciteEnEnoVariableName(string objectName, object id)
        {
            throw new NotImplementedException();
        }

        public static string GetImpliciteEnVariableName(string objectName, object id)
        {
            throw new NotImplementedException();
        }

        public static string GetImplicitVariableName(string objectName, object id, int value)
        {
            throw new NotImplementedException();
        }

        public static string GetImplicitBranchVariableName(string objectName, object varId)
        {
            throw new NotImplementedException();
        }

        public static string GetImplicitTriggerVariableName(string objectName, object id, object rtrig)
        {
            throw new NotImplementedException();
        }

        public static string GetImplicitTriggerVariableName(string objectName, object id, int nInputPinIndex, object rtrig)
        {
            throw new NotImplementedException();
        }
    }
}
