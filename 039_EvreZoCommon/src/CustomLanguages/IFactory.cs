/*
 * Pairs a string id and editable string with a read-only reference string; a reference string
 * provider can be set on it.
 */
namespace EvreZo.Common.CustomLanguages
{
    public interface IFactory
    {
        int StringId { get; set; }

        string ReferenceString { get; }

        string String { get; set; }

        void SetReferenceStringProvider(IReferenceStringProvider referenceStringProvider);
    }
}
