/*
 * Holds the description XML together with its file name; the provider creates it in
 * PrepareTransfer, and the sync file exposes it through Name and Tag.
 */
using System.Xml.Serialization;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TrendRecordingObjects.SyncDownload
{
    /// <summary>
    /// Trend recording description file
    /// </summary>
    internal sealed class TrendRecordingDescriptionFile
    {
        /// <summary>
        /// Set only in the constructor, so both values stay fixed for the life of the object.
        /// </summary>
        private string _stXmlContent;
        private string _stFileName;

        internal TrendRecordingDescriptionFile(string stXmlContent, string stFilename)
        {
            this._stXmlContent = stXmlContent;
            this._stFileName = stFilename;
        }

        internal string XmlContent
        {
            get { return _stXmlContent; }
        }

        internal string FileName
        {
            get { return _stFileName; }
        }
    }
}
