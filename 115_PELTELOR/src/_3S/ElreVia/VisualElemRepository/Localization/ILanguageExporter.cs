namespace PELTELOR.ElreVia.VisualElemRepository.Localization
{
    /// <summary>
    /// ILanguageExporter is used to generate a port of a localiation xml file containing texts to be displayed in the IDE
    /// </summary>
    internal interface ILanguageExporter
    {
        /// <summary>
        /// Gets the name of the export file
        /// </summary>
        /// <returns>file name without extension</returns>
        string GetExportFileName();
        /// <summary>
        /// Exports the textlist
        /// </summary>
        /// <param name="stPath">Path to the folder to export in</param>
        /// <returns>whether the export succeeded or not</returns>
        bool Export(string stPath);

        /// <summary>
        /// Appends the textlist rows.
        /// </summary>
        /// <param name="xmlwriter">The XML writer.</param>
        void AppendTextlistRows(System.Xml.XmlTextWriter xmlwriter);
    }
}
