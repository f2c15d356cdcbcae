/*
 * Persistent object that holds a font size as expression text plus unit text. Both properties are
 * stored under their own names at the same storage version, and both are copied deeply when the
 * object is duplicated.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Storage;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Fixed type identity used by the framework to map stored data back to this class.
    /// </summary>
    [TypeGuid("{FE19822D-E88B-4F99-A013-64F8F2A23582}")]
    [StorageVersion("3.5.9.30")]
    public class FontSizeObject : PELTELOR.ElreVia.Core.Objects.GenericObject2, IFontSizeObject
    {
        public FontSizeObject() { }

        /// <summary>
        /// Stores both strings as given, with no checks.
        /// </summary>
        public FontSizeObject(string expression, string unit)
        {
            Expression = expression;
            Unit = unit;
        }

        [DefaultSerialization("Expression")]
        [StorageVersion("3.5.9.30")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public string Expression { get; set; }

        [DefaultSerialization("Unit")]
        [StorageVersion("3.5.9.30")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public string Unit { get; set; }
    }
}
