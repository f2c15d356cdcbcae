// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
    public interface IProfileExtensionDialog2 : IProfileExtensionDialog
    {
        ProfileExtensionResult Result { get; }

        string ProfileToUse { get; }

        void Execute();

        void Initalize(Profile lProfile, string profile, IEnumerable<MissingTypeInformation2> missings);
    }
}
