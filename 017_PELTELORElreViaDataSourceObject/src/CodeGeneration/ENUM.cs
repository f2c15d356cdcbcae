/*
 * Builds an enumeration data type whose enumerators are taken from the declared variables. Only
 * each variable's name and optional initial value are used; its type is ignored. TypeBase wraps
 * the resulting declaration into the data-type object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DataSourceObject.CodeGeneration
{
    [DebuggerDisplay("ENUM: {Name}")]
    internal class ENUM : TypeBase
    {
        private ICompiledType _baseType;

        internal ENUM(string name, Guid lmGuid)
            : base(name, lmGuid) { }

        internal ICompiledType BaseType
        {
            get { return _baseType; }
            set { _baseType = value; }
        }

        protected override ISequenceStatement GenerateInterface(ILanguageModelBuilder3 lmBuilder)
        {
            Debug.Assert(lmBuilder != null, "lmBuilder != null");

            List<IEnumDeclarationStatement> enumsDecl = new List<IEnumDeclarationStatement>();

            foreach (Variable var in _variables)
            {
                // Enumerators keep declaration order, and a null OptInitialValue is passed through
                // as is.
                enumsDecl.Add(lmBuilder.CreateEnumDeclarationStatement(null, var.Name, var.OptInitialValue));
            }

            // With no BaseType set, the builder's Int simple type is used as the enumeration's
            // base type.
            ICompiledType baseType = _baseType != null
                                         ? _baseType
                                         : lmBuilder.CreateSimpleType(TypeClass.Int);

            IEnumDeclarationListStatement enumDeclList =
                lmBuilder.CreateEnumDeclarationListStatement(null, baseType, enumsDecl);

            ITypeDeclarationStatement enumType =
                lmBuilder.CreateEnumTypeDeclaration(null, Name, null, enumDeclList, SignatureFlag.None);

            return CreateDeclaration(lmBuilder, enumType);
        }
    }
}
