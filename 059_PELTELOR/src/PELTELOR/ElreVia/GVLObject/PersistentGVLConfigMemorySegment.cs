using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.GVLObject
{
    /// <summary>
    /// Serialized entry holding one application's slice of the static area; offset and size stay as
    /// text so invalid user input survives storage and is reported later by TryGetOffset and
    /// TryGetSize.
    /// </summary>
    [TypeGuidAttribute("{D309ABDC-DC92-4DCD-8880-AA6E350E0CDC}")]
    [StorageVersion("3.5.8.0")]
    public class PersistentGVLConfigMemorySegment : GenericObject2, IPersistentGVLConfigMemorySegment
    {
        /// <summary>
        /// Offset of this application segment in relation to static persistent-data-area (in bytes)
        /// </summary>
        [DefaultSerialization("Offset")]
        [StorageVersion("3.5.8.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public string Offset { get; set; }

        /// <summary>
        /// Size of the static persistent-data-area belonging to this application (in bytes)
        /// </summary>
        [DefaultSerialization("Size")]
        [StorageVersion("3.5.8.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public string Size { get; set; }

        /// <summary>
        /// Used by serialization only
        /// </summary>
        public PersistentGVLConfigMemorySegment()
        { }

        /// <summary>
        /// Placeholder used when an application has no entry yet; an empty slice of size 0 is
        /// skipped by the overlap and bounds checks.
        /// </summary>
        internal static PersistentGVLConfigMemorySegment CreateEmpty()
        {
            return new PersistentGVLConfigMemorySegment()
            {
                Offset = "0",
                Size = "0"
            };
        }

        /// <summary>
        /// Checks run in order: parse, then alignment, then sign. A negative value that parses is
        /// therefore reported as misaligned if it is not a multiple of pointerSize, and as negative
        /// only otherwise.
        /// </summary>
        private bool TryGetValue(int pointerSize, string value, out int result, out string msg)
        {
            // Outputs are set first so that result is -1 and msg is empty if any check fails
            // before assignment.
            result = -1;
            msg = string.Empty;
            if (!Helper.ConvertToInt(value, pointerSize, out result))
            {
                msg = string.Format(Strings.ErrNoValidInteger, value);
                return false;
            }
            if (!Helper.Aligned(result, pointerSize))
            {
                msg = string.Format(Strings.ErrNotAligned, result, pointerSize);
                return false;
            }
            if (result < 0)
            {
                msg = string.Format(Strings.ErrNegativeValue, result);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tries to convert the text-Offset of this configuration into an integer, considering the pointerSize (alignment) of the application
        /// </summary>
        /// <param name="pointerSize">The pointer-size of the apllication</param>
        /// <param name="offset">The integer value (on success)</param>
        /// <param name="errorMessage">Error (on fail)</param>
        /// <returns>True on success, otherwise false</returns>
        public bool TryGetOffset(int pointerSize, out int offset, out string errorMessage)
        {
            return TryGetValue(pointerSize, Offset, out offset, out errorMessage);
        }

        /// <summary>
        /// Tries to convert the text-Size of this configuration into an integer, considering the pointerSize (alignment) of the application
        /// </summary>
        /// <param name="pointerSize">The pointer-size of the apllication</param>
        /// <param name="size">The integer value (on success)</param>
        /// <param name="errorMessage">Error (on fail)</param>
        /// <returns>True on success, otherwise false</returns>
        public bool TryGetSize(int pointerSize, out int size, out string errorMessage)
        {
            return TryGetValue(pointerSize, Size, out size, out errorMessage);
        }
    }
}
