/*
 * Builds a structure data type from the declared variables. TypeBase supplies the data-type
 * object, and this class supplies its interface. All variables go into one local declaration list
 * inside the struct, which can optionally extend a base type.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DataSourceObject.CodeGeneration
{
    [DebuggerDisplay("DUT: {Name}")]
    internal class DUT : TypeBase
    {
        private IExpression _baseExpr;

        internal DUT(string name, Guid lmGuid) : base(name, lmGuid)
        {

        }

        internal IExpression BaseExpression
        {
            get
            {
                return _baseExpr;
            }
            set
            {
                _baseExpr = value;    
            }
        }

        protected override ISequenceStatement GenerateInterface(ILanguageModelBuilder3 lmBuilder)
        {
            Debug.Assert(lmBuilder != null, "lmBuilder != null");

            // Each variable adds its own sequence from GetVariableDeclaration, so a variable with
            // an unresolvable type becomes a message statement inside the struct body.
            ISequenceStatement2 varBlock = lmBuilder.CreateSequenceStatement(null);
            foreach (Variable var in _variables)
            {
                ISequenceStatement decl = GetVariableDeclaration(lmBuilder, var);

                varBlock.AddStatement(decl);
            }

            IVariableDeclarationListStatement varList =
                lmBuilder.CreateVariableDeclarationListStatement(null, VarFlag.Local, varBlock);

            ISequenceStatement2 structBlock = lmBuilder.CreateSequenceStatement(null);
            structBlock.AddStatement(varList);

            ITypeDeclarationStatement structType = lmBuilder.CreateStructDeclaration(null, Name, _baseExpr,
                                                                                      null, structBlock, SignatureFlag.None);

            return CreateDeclaration(lmBuilder, structType);
        }
    }
}
