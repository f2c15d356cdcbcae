// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.Core
{
    public interface IChangeForceValueService2 : IChangeForceValueService
    {
        bool Invoke(string stExpression, ICompiledType cType, string stCurrentValue, ref object oPreparedValue, bool bForced, Guid application);
    }
}
