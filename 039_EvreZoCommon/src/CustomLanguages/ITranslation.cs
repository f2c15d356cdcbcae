/*
 * One translated string: its id, whether it is a soft string, the translated text and read-only
 * reference text, with a settable reference string provider.
 */
namespace EvreZo.Common.CustomLanguages
{
    public interface ITranslation
    {
        bool IsSoftString { get; set; }

        int StringId { get; set; }

        string ReferenceString { get; }

        string String { get; set; }

        void SetReferenceStringProvider(IReferenceStringProvider referenceStringProvider);
    }
}
