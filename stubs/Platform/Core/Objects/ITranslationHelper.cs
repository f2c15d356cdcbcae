// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITranslationHelper
    {
        void AddToResultWithPositionCheck(LocalizationEventArgs args, Guid objectGuid, ILocalizableText text, int arg3, LList<ILocalizableText> result);

        ILocalizableText CreateText(string s);
    }
}
