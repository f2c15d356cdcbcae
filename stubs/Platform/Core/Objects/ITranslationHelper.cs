// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITranslationHelper
    {
        void AddToResultWithPositionCheck(PELTELOR.ElreVia.Utilities.LocalizationEventArgs args, System.Guid objectGuid, PELTELOR.ElreVia.Core.Components.ILocalizableText text, int arg3, PELTELOR.ElreVia.Utilities.LList<PELTELOR.ElreVia.Core.Components.ILocalizableText> result);

        PELTELOR.ElreVia.Core.Components.ILocalizableText CreateText(string s);
    }
}
