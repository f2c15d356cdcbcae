/*
 * A persisted signature entry of the symbol configuration, storing its name, guid, library id and
 * variable list under fixed serialization names. The parameterless constructor leaves every field
 * at its default, while the internal one fills them from given values. Variables are read back
 * through the interface, and CreateVariable builds new variable objects for callers.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// A signature of the symbol configuration: a POU or type by name, guid and library, with its
    /// variables and their access. The object stores the selected ones; the compiler's are made
    /// from its signatures.
    /// </summary>
    [TypeGuid("{0A50BF22-3ED2-4F5A-8DA3-840CB4FCEC95}")]
    [StorageVersion("3.3.0.0")]
    public class SymbolConfigSignature : GenericObject2, ISymbolConfigSignature
    {
        [DefaultSerialization("Name")]
        [StorageVersion("3.3.0.0")]
        private string _stName;

        [DefaultSerialization("SignatureGuid")]
        [StorageVersion("3.3.0.0")]
        private Guid _signatureGuid;

        [DefaultSerialization("LibraryId")]
        [StorageVersion("3.3.0.0")]
        private string _stLibraryId;

        /// <summary>
        /// Starts as an empty list, so Variables is never null for either constructor.
        /// </summary>
        [DefaultSerialization("Variables")]
        [StorageVersion("3.3.0.0")]
        private LList<ISymbolConfigVariable> _variables = new LList<ISymbolConfigVariable>();

        public SymbolConfigSignature()
        {
        }

        internal SymbolConfigSignature(string stName, Guid signatureGuid, string stLibraryId, IEnumerable<ISymbolConfigVariable> variables)
        {
            _stName = stName;
            _signatureGuid = signatureGuid;
            _stLibraryId = stLibraryId;
            // Copies the given variables into this signature's own list. An empty sequence leaves
            // it empty.
            _variables.AddRange(variables);
        }

        public string Name
        {
            get { return _stName; }
        }

        public Guid SignatureGuid
        {
            get { return _signatureGuid; }
        }

        public string LibraryId
        {
            get { return _stLibraryId; }
        }

        public IEnumerable<ISymbolConfigVariable> Variables
        {
            // Returns the stored list itself, typed as IEnumerable.
            get { return _variables; }
        }

        public ISymbolConfigVariable CreateVariable(string stName, string stType, SymbolAccess access, SymbolAccess maximalAccess, Operator variableType)
        {
            // Returns a new variable without adding it to this signature's Variables.
            return new SymbolConfigVariable(stName, stType, access, maximalAccess, variableType);
        }
    }
}
