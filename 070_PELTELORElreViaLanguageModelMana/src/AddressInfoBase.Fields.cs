using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelManager
{
    /// <summary>
    /// The state of an address info that the constructor and properties of the other piece use, and
    /// the size that each address kind gives.
    /// </summary>
    abstract partial class AddressInfoBase
    {
        private IType _type;
        private int _iVariableID;
        private int _iSignatureID;

        /// <summary>
        /// The size in bytes of the addressed value.
        /// </summary>
        public abstract int Size { get; }
    }
}
