/*
 * Pairs a content stream with a file name and exposes both read-only; the stream is stored as
 * given and is never read, repositioned or closed here.
 */
using System.IO;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmGroup.SyncDownload {
    internal sealed class TextListFile {
        private Stream _stream;
        private string _stFileName;

        internal TextListFile(Stream stream, string stFilename) {
            _stream = stream;
            _stFileName = stFilename;
        }

        internal Stream FileContent {
            get {
                return _stream;
            }
        }

        internal string FileName {
            get {
                return _stFileName;
            }
        }
    }
}
