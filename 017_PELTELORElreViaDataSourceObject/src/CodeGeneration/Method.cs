/*
 * Generates a method POU, optionally with a return type, for a function block. It is turned into a
 * POU by FunctionBlock through CreatePou, which is why its own AddToLanguageModel adds nothing.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DataSourceObject.CodeGeneration
{
    [DebuggerDisplay("Method: {Name} {_optReturnType != null ? \": \" + _optReturnType.ToString() : string.Empty")]
    internal class Method : GeneralPOU
    {
        private ICompiledType _optReturnType;

        internal Method(string name, Guid lmGuid, ICompiledType optReturnType)
            : base(name, lmGuid)
        {
            _optReturnType = optReturnType;
        }

        protected override void OnInterfaceCreated(IPOUDeclarationStatement decl)
        {
            Debug.Assert(decl != null, "decl != null");

            if (_optReturnType != null)
            {
                decl.ReturnType = _optReturnType;
            }
        }

        protected override Operator GetPOUOperator()
        {
            return Operator.METHOD_OPERATOR;
        }

        internal override void AddToLanguageModel(ILanguageModelBuilder3 builder, ILanguageModel languageModel)
        {
            // Intentionally empty; FunctionBlock.AddToLanguageModel adds the method with its
            // parent Guid set.
            return;
        }

        /// <summary>
        /// Appends two input BOOL parameters after any variables already declared.
        /// </summary>
        internal void AddFBInitVariables()
        {
            // Each call appends both variables again, and because GeneralPOU gives each variable
            // its own list, they become two separate input lists.
            _variables.Add(new Variable("bInitRetains", "BOOL", VarFlag.Input));
            _variables.Add(new Variable("bInCopyCode", "BOOL", VarFlag.Input));
        }
    }
}
