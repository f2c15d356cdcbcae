/*
 * A language with a settable name, an index and an id for its language string.
 */
namespace EvreZo.Common.CustomLanguages
{
    public interface ILanguage
    {
        int IdForLanguageString { get; }

        int Index { get; }

        string Name { get; set; }
    }
}
