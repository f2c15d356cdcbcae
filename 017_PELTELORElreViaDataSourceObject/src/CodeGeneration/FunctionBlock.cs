/*
 * Generates a function-block POU with an optional base, a list of implemented interfaces and a set
 * of methods. POU.AddToLanguageModel adds the block itself. Each method is then turned into its
 * own POU, linked to the block through ParentObjectGuid and added to the same language model.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DataSourceObject.CodeGeneration
{
    [DebuggerDisplay("FunctionBlock: {Name}")]
    internal class FunctionBlock : POU
    {
        private IExpression _baseExpr;
        private List<IExpression> _interfaces = new List<IExpression>();
        /// <summary>
        /// Keyed by method name ignoring case, so AddMethod throws ArgumentException when a name
        /// differs only in case from one already added.
        /// </summary>
        private Dictionary<string, Method> _methods = new Dictionary<string, Method>(StringComparer.OrdinalIgnoreCase);

        internal FunctionBlock(string name, Guid lmGuid)
            : base(name, lmGuid)
        {
            
        }

        internal IExpression BaseExpression
        {
            get { return _baseExpr; }
            set { _baseExpr = value; }
        }

        internal IEnumerable<IExpression> ImplementedInterfaces
        {
            get { return _interfaces; }
        }

        internal void AddInterface(IExpression expr)
        {
            if (expr == null)
            {
                throw new ArgumentNullException("expr");
            }

            _interfaces.Add(expr);
        }

        internal Method AddMethod(Method method)
        {
            if (method == null)
            {
                throw new ArgumentNullException("method");
            }

            _methods.Add(method.Name, method);

            return method;
        }

        protected override PELTELOR.ElreVia.Core.LanguageModel.Operator GetPOUOperator()
        {

            return PELTELOR.ElreVia.Core.LanguageModel.Operator.FUNCTION_BLOCK_OPERATOR;
        }

        protected override void OnInterfaceCreated(IPOUDeclarationStatement decl)
        {
            Debug.Assert(decl != null, "decl != null");

            // ExtendsList is set only when a base exists, as a one-element list. ImplementsList is
            // always assigned, even when no interface was added.
            if (_baseExpr != null)
            {
                List<IExpression> exts = new List<IExpression>(1);

                exts.Add(_baseExpr);

                decl.ExtendsList = exts;
            }
            decl.ImplementsList = _interfaces;
        }

        internal override void AddToLanguageModel(ILanguageModelBuilder3 lmBuilder, ILanguageModel languageModel)
        {
            Debug.Assert(lmBuilder != null, "lmBuilder != null");
            Debug.Assert(languageModel != null, "languageModel != null");

            base.AddToLanguageModel(lmBuilder, languageModel);

            // Runs after the block itself has been added; each method's POU gets this block's Guid
            // as ParentObjectGuid. Method's own AddToLanguageModel adds nothing, so methods reach
            // the model only through this loop.
            foreach (Method m in _methods.Values)
            {
                var method = m.CreatePou(lmBuilder);
                method.ParentObjectGuid = LanguageModelGuid;
                languageModel.AddPou(method);
            }
        }
    }
}
