// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParamHelper
    {
        string VisibleName(string stVariable, bool arg1);

        bool IsParamLoc(string stVariable);

        string FindParamLocByDisplayPath(int iProjectHandle, Guid gdApplication, string stVariable);

        IType GetParamType(string stParam);

        bool ParameterExists(string stTriggerVariable);

        PELTELOR.ElreVia.Core.IParamInfo GetParamInfo(string stParam);
    }
}
