// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualizationData3 : PELTELOR.ElreVia.Core.IVisualizationData2
    {
        void SetOnlineVarRefCreateArgumentsFactory(PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineVarRefCreateArgumentsFactory onlineVarRefCreateArgsFactory);
        string GetErrorMessage(long dwErrorCode);

        long GetErrorCode(string stErrorMessage);
    }
}
