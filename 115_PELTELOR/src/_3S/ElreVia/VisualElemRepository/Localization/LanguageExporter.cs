// Writes the texts of one library in one
// language (or its default texts) into an XML file "<library>[.<language>].xml".
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace PELTELOR.ElreVia.VisualElemRepository.Localization
{
    internal class LanguageExporter : ILanguageExporter
    {
        private readonly string _stLibrary;
        private readonly string _stLanguage;
        private readonly string _stDefaultLanguage;
        /// <summary>
        /// The row collection is kept by reference and read only when rows are appended. Rows added
        /// to it before export are written too.
        /// </summary>
        private readonly ICollection<FullyQualifiedTextlistRow> _rows;

        public LanguageExporter(string stLibrary, string stLanguage, string stDefaultLanguage, ICollection<FullyQualifiedTextlistRow> rows)
        {
            _stLibrary = stLibrary;
            _stLanguage = stLanguage;
            _stDefaultLanguage = stDefaultLanguage;
            _rows = rows;
        }

        /// <summary>
        /// Each character that is invalid in a file name, and each space or comma, becomes '_'.
        /// ".&lt;language&gt;" is appended only when a language is set. Example: library "My Lib,
        /// 1.0" with language "fr" gives "My_Lib__1.0.fr".
        /// </summary>
        public string GetExportFileName()
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in _stLibrary)
                sb.Append(Array.IndexOf(Path.GetInvalidFileNameChars(), c) >= 0 || c == ' ' || c == ',' ? '_' : c);
            return _stLanguage != null ? sb + "." + _stLanguage : sb.ToString();
        }

        public bool Export(string stPath)
        {
            // With a null language, the file name has no language suffix and the root's language
            // attribute falls back to the default language.
            return WriteFile(Path.Combine(stPath, GetExportFileName() + ".xml"), _stLanguage ?? _stDefaultLanguage, _stDefaultLanguage, new ILanguageExporter[] { this });
        }

        /// <summary>
        /// One Text element is written per row. The library attribute is the same on every row, so
        /// rows of several exporters in one file stay distinguishable.
        /// </summary>
        public void AppendTextlistRows(XmlTextWriter xmlwriter)
        {
            foreach (FullyQualifiedTextlistRow row in _rows)
            {
                xmlwriter.WriteStartElement("Text");
                xmlwriter.WriteAttributeString("library", _stLibrary);
                // Only a null TextList is replaced by an empty string. Id and Text are passed on
                // exactly as stored.
                xmlwriter.WriteAttributeString("textlist", row.TextList ?? string.Empty);
                xmlwriter.WriteAttributeString("id", row.Id);
                xmlwriter.WriteString(row.Text);
                xmlwriter.WriteEndElement();
            }
        }

        /// <summary>A file of the rows of the exporters; false when it cannot be written.</summary>
        internal static bool WriteFile(string stFile, string stLanguage, string stDefaultLanguage, IEnumerable<ILanguageExporter> exporters)
        {
            // Only IOException and UnauthorizedAccessException turn into false. Any other
            // exception, for example one from an exporter or from a malformed path, propagates to
            // the caller.
            try
            {
                // The using block closes the file even when writing fails partway through.
                using (XmlTextWriter writer = new XmlTextWriter(stFile, Encoding.UTF8))
                {
                    writer.Formatting = Formatting.Indented;
                    writer.WriteStartDocument();
                    writer.WriteStartElement("TextLists");
                    // A null language or default language is written as an empty attribute rather
                    // than omitting the attribute.
                    writer.WriteAttributeString("language", stLanguage ?? string.Empty);
                    writer.WriteAttributeString("default", stDefaultLanguage ?? string.Empty);
                    // Each exporter appends its rows into the same TextLists root in turn. This is
                    // how one file can hold the texts of several libraries.
                    foreach (ILanguageExporter exporter in exporters)
                        exporter.AppendTextlistRows(writer);
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
                // True is returned only after the writer has been disposed, which means the
                // document has been completed and the file closed.
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
