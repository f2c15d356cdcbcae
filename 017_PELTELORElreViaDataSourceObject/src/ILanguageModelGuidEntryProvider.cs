using PELTELOR.ElreVia.DataSourceObject.CodeGeneration;

namespace PELTELOR.ElreVia.DataSourceObject
{
    /// <summary>
    /// Offers entry names from table that can be used for CreateLanguageModelGuids
    /// </summary>
    public interface ILanguageModelGuidEntryProvider
    {
        /// <summary>
        /// Names accepted as keys when language model GUIDs are created from the table.
        /// </summary>
        string[] EntryNames { get; }
    }
}
