/*
 * The translations for one language, identified by a settable index.
 */
using System.Collections.Generic;

namespace EvreZo.Common.CustomLanguages
{
    public interface ILanguageStringCollection
    {
        int Index { get; set; }

        List<ITranslation> Translations { get; set; }
    }
}
