/*
 * Abstract base for address info holding a type fixed at construction and two settable integer
 * IDs, plus a virtual stack-relative flag.
 */
using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.LanguageModelManager
{
    abstract partial class AddressInfoBase : IAddressInfo4
    {
        protected AddressInfoBase(IType t)
        {
            // Both IDs start at -1, which the getters return until a setter assigns a value.
            _iVariableID = -1;
            _iSignatureID = -1;
            _type = t;
        }

        /// <summary>
        /// Reports false unless a derived class overrides it.
        /// </summary>
        public virtual bool ContainsStackRelativeAddress
        {
            get { return false; }
        }

        public IType Type
        {
            get { return _type; }
        }
        public int VariableID
        {
            get { return _iVariableID; }
            set { _iVariableID = value; }
        }

        public int SignatureID
        {
            get { return _iSignatureID; }
            set { _iSignatureID = value; }
        }
    }
}
