// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ICompileUtilities4 : ICompileUtilities3
    {
        IDataLocationInformation GetInformationForDataLocation(Guid applicationGuid, IDataLocation locationPOU, IDataLocation locationInstance, ICallStackEntry2 csOldEntry, bool bNoBPLocation);
    }
}
