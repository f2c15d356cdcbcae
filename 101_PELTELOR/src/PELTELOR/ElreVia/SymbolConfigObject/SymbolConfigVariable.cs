/*
 * Holds one variable of a symbol configuration signature as five values fixed at construction:
 * name, type, current access, maximal access and an Operator kind. Each field is stored under the
 * key in its serialization attribute, and the read-only properties return the fields unchanged.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>A variable of a symbol configuration signature: its type, its access and the most it may have.</summary>
    [TypeGuid("{4EFC18FD-C541-4EE2-9476-8B78636E61FA}")]
    [StorageVersion("3.3.0.0")]
    public class SymbolConfigVariable : GenericObject2, ISymbolConfigVariable
    {
        /// <summary>
        /// The string in each DefaultSerialization attribute is the key the value is stored under,
        /// so a field can be renamed but its key must stay the same for stored data to load.
        /// </summary>
        [DefaultSerialization("Name")]
        [StorageVersion("3.3.0.0")]
        private string _stName;

        [DefaultSerialization("Type")]
        [StorageVersion("3.3.0.0")]
        private string _stType;

        [DefaultSerialization("Access")]
        [StorageVersion("3.3.0.0")]
        private SymbolAccess _access;

        [DefaultSerialization("MaximalAccess")]
        [StorageVersion("3.3.0.0")]
        private SymbolAccess _maximalAccess;

        [DefaultSerialization("VariableType")]
        [StorageVersion("3.3.0.0")]
        private Operator _variableType;

        /// <summary>
        /// Leaves every field at its default, so the strings are null. The properties have no
        /// setters, so only storage or the internal constructor can give the fields values.
        /// </summary>
        public SymbolConfigVariable()
        {
        }

        internal SymbolConfigVariable(string stName, string stType, SymbolAccess access, SymbolAccess maximalAccess, Operator variableType)
        {
            _stName = stName;
            _stType = stType;
            _access = access;
            _maximalAccess = maximalAccess;
            _variableType = variableType;
        }

        public string Name
        {
            get { return _stName; }
        }

        public string Type
        {
            get { return _stType; }
        }

        public SymbolAccess Access
        {
            get { return _access; }
        }

        public SymbolAccess MaximalAccess
        {
            get { return _maximalAccess; }
        }

        public Operator VariableType
        {
            get { return _variableType; }
        }
    }
}
