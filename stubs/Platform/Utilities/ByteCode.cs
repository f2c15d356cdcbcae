// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class ByteCode
    {
        public static bool CreateReadByteCode(PELTELOR.ElreVia.Utilities.ByteCmdCreator creator, PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo ai, out string stErrorMsg)
        {
            throw new System.NotImplementedException();
        }

        public static bool CreateWriteByteCode(PELTELOR.ElreVia.Utilities.ByteCmdCreator creator, object addressInfo, out string stErrorMsg)
        {
            throw new System.NotImplementedException();
        }

        public static bool CreateForceByteCode(PELTELOR.ElreVia.Utilities.ByteCmdCreator creator, object addressInfo, out string stErrorMsg)
        {
            throw new System.NotImplementedException();
        }

        public static byte[] CreateConditionByteCode(object arg0, System.Guid applicationGuid, object arg2, PELTELOR.ElreVia.Core.LanguageModel.IScope scope, PELTELOR.ElreVia.Core.IExpressionTypifier6 tcSimilar, out string stError)
        {
            throw new System.NotImplementedException();
        }

        public static byte[] CreateAnyByteCode(object arg0, System.Guid applicationGuid, PELTELOR.ElreVia.Core.LanguageModel.IStatement code, PELTELOR.ElreVia.Core.LanguageModel.IScope execCodeScope, PELTELOR.ElreVia.Core.IExpressionTypifier6 tcSimilar, out string stError)
        {
            throw new System.NotImplementedException();
        }
    }
}
