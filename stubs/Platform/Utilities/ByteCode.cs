// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Utilities
{
    public class ByteCode
    {
        public static bool CreateReadByteCode(ByteCmdCreator creator, IAddressInfo ai, out string stErrorMsg)
        {
            throw new NotImplementedException();
        }

        public static bool CreateWriteByteCode(ByteCmdCreator creator, object addressInfo, out string stErrorMsg)
        {
            throw new NotImplementedException();
        }

        public static bool CreateForceByteCode(ByteCmdCreator creator, object addressInfo, out string stErrorMsg)
        {
            throw new NotImplementedException();
        }

        public static byte[] CreateConditionByteCode(object arg0, Guid applicationGuid, object arg2, IScope scope, IExpressionTypifier6 tcSimilar, out string stError)
        {
            throw new NotImplementedException();
        }

        public static byte[] CreateAnyByteCode(object arg0, Guid applicationGuid, IStatement code, IScope execCodeScope, IExpressionTypifier6 tcSimilar, out string stError)
        {
            throw new NotImplementedException();
        }
    }
}
