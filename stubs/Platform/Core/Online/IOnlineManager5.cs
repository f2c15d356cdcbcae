// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager5 : IOnlineManager4
    {
        event OnForcingVariablesEventHandler OnForcingVariables;

        event OnWritingVariablesEventHandler OnWritingVariables;

        event OnChangingPreparedValuesEventHandler OnChangingPreparedValues;
    }
}
