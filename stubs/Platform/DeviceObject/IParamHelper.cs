// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParamHelper
    {
        string VisibleName(string stVariable, bool arg1);

        bool IsParamLoc(string stVariable);

        string FindParamLocByDisplayPath(int iProjectHandle, System.Guid gdApplication, string stVariable);

        PELTELOR.ElreVia.Core.LanguageModel.IType GetParamType(string stParam);

        bool ParameterExists(string stTriggerVariable);
    }
}
