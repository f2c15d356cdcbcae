/*
 * Describes a font by name, size and a flags word, without creating any System.Drawing font.
 * AxisSettings gives each axis a new FontDesc("Arial", 8).
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// The font of an axis: its name and size.
    /// </summary>
    [TypeGuid("{3371A5FA-E13C-4960-9E27-0A2C6BA51CD5}")]
    [StorageVersion("3.3.0.0")]
    public class FontDesc : GenericObject2, IFontDesc2
    {
        [DefaultSerialization("Name")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private string _stName;
        [DefaultSerialization("Size")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private float _fSize;
        [DefaultSerialization("Flags")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private uint _uiFlags;

        /// <summary>
        /// Leaves Name null and Size 0 until they are assigned.
        /// </summary>
        public FontDesc()
        {
        }

        public FontDesc(string stName, float fSize)
        {
            _stName = stName;
            _fSize = fSize;
        }

        public string Name { get { return _stName; } set { _stName = value; } }

        public float Size { get { return _fSize; } set { _fSize = value; } }

        /// <summary>
        /// Flags start at 0 and are not interpreted here.
        /// </summary>
        public uint Flags { get { return _uiFlags; } set { _uiFlags = value; } }
    }
}
