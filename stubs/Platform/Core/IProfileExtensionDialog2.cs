// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IProfileExtensionDialog2 : PELTELOR.ElreVia.Core.IProfileExtensionDialog
    {
        PELTELOR.ElreVia.Core.ProfileExtensionResult Result { get; }

        string ProfileToUse { get; }

        void Execute();

        void Initalize(PELTELOR.ElreVia.Core.Components.Profile lProfile, string profile, System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.MissingTypeInformation2> missings);
    }
}
