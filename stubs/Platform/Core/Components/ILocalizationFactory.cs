// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>
    /// Gathers the localizable texts of the objects of the kinds it accepts.
    /// </summary>
    public interface ILocalizationFactory
    {
        string Name { get; }

        IList<ILocalizableText> GetLocalizableTexts(IObject obj, LocalizationEventArgs args);

        bool AcceptsObjectType(Type objectType);
    }
}
