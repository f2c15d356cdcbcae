/*
 * Returns the reference text for a string id; handed to translations through
 * SetReferenceStringProvider.
 */
namespace EvreZo.Common.CustomLanguages
{
    public interface IReferenceStringProvider
    {
        string GetReferenceString(int id);
    }
}
