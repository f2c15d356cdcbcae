// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectLocalization
{
    public interface IHelper
    {
        IEnumerable<ILocalizableText> GetLocalizableTextsForEmbeddedObjects(LocalizationEventArgs args, IEmbeddedObject[] arg1);
        IList<ILocalizableText> GetLocalizableTextsFromTextDocument(LocalizationEventArgs args, Guid objectGuid, ITextDocument textDocument);
    }
}
