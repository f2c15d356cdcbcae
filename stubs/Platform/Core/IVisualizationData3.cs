// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.OnlineExpressionInterpreter;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualizationData3 : IVisualizationData2
    {
        void SetOnlineVarRefCreateArgumentsFactory(IOnlineVarRefCreateArgumentsFactory onlineVarRefCreateArgsFactory);
        string GetErrorMessage(long dwErrorCode);

        long GetErrorCode(string stErrorMessage);
    }
}
