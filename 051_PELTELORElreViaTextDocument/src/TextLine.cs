/*
 * Serializable record of one document line: its ID, its persistent tag and its text without a line
 * break, as built and read by TextDocument.TextLines.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TextDocument
{
    /// <summary>
    /// Wrapper for one line of text in a text document.
    /// </summary>
    [TypeGuid("{A5DE0B0B-1CB5-4913-AC21-9D70293EC00D}")]
    [StorageVersion("3.3.0.0")]
    public class TextLine : GenericObject2
    {
        [DefaultSerialization("Id"), DefaultDuplication(DuplicationMethod.Copy), StorageVersion("3.3.0.0")]
        public long _nId;
        /// <summary>
        /// The tag is marked Shared for duplication, whereas the ID and the text are marked Copy.
        /// </summary>
        [DefaultSerialization("Tag"), DefaultDuplication(DuplicationMethod.Shared), StorageVersion("3.3.0.0")]
        public IArchivable _tag;

        [DefaultSerialization("Text"), DefaultDuplication(DuplicationMethod.Copy), StorageVersion("3.3.0.0")]
        public string _stText;
    }
}
