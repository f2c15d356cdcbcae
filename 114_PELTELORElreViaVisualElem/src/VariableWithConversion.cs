/*
 * Persistent object that pairs a variable expression with a conversion text. Both values are
 * stored and deep-copied through attributes on their private fields, and the public properties
 * only read and write those fields.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Storage;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    ///GUID: 5F0A7C1D-BBF7-48F2-AFBA-496BAC94980D
    /// </summary>
    [TypeGuid("{5F0A7C1D-BBF7-48F2-AFBA-496BAC94980D}")]
    [StorageVersion("3.5.4.0")]
    public class VariableWithConversion : PELTELOR.ElreVia.Core.Objects.GenericObject2, IVariableWithConversion
    {   
        /// <summary>
        /// Persisted under the name Variable; the attributes on the field, not on the property,
        /// control storage and duplication.
        /// </summary>
        [DefaultSerialization("Variable")]
        [StorageVersion("3.5.4.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _variable;

        [DefaultSerialization("Conversion")]
        [StorageVersion("3.5.4.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _conversion;

        /// <summary>
        /// Both strings stay null until they are set.
        /// </summary>
        public VariableWithConversion() { }

        public string Variable
        {
            get { return _variable; }
            set { _variable = value; }
        }

        public string Conversion
        {
            get { return _conversion; }
            set { _conversion = value; }
        }
    }
}
