// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ICompileUtilities2 : ICompileUtilities
    {
        IDataLocationInformation GetInformationForDataLocation(Guid applicationGuid, IDataLocation locationPOU, IDataLocation locationInstance, bool arg3);
    }
}
