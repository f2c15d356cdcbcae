/*
 * Generates a function POU with an optional return type. GeneralPOU builds the interface and POU,
 * and this class supplies the operator and the return type.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DataSourceObject.CodeGeneration
{
    [DebuggerDisplay("Function: {Name} {_optType != null ? \": \" + _optType.ToString() : string.Empty")]
    internal class Function : POU
    {
        private readonly ICompiledType _optType;

        internal Function(string name, Guid lmGuid, ICompiledType optReturnType)
            : base(name, lmGuid)
        {
            _optType = optReturnType;
        }

        protected override Operator GetPOUOperator()
        {

            return Operator.FUNCTION_OPERATOR;
        }

        protected override void OnInterfaceCreated(IPOUDeclarationStatement decl)
        {
            Debug.Assert(decl != null, "decl != null");

            // With no return type given, ReturnType on the declaration is left as the builder
            // created it.
            if (_optType != null)
            {
                decl.ReturnType = _optType;
            }
        }
    }
}
