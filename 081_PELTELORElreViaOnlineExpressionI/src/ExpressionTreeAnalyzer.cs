/*
 * Walks a parsed expression tree and records one online reading per distinct sub-expression into a
 * dictionary owned by the caller, keyed by GetKeyOfExpression. Variable-like nodes get watches,
 * from the provider if one exists or else from the global online manager, while literals become
 * constant readings and supported operators are descended into. Failures are stored in
 * _onlineExpressionException instead of being thrown. When an index access cannot be watched as a
 * whole, the analyzer switches into a checking mode where its index expressions are only tested
 * for being resolvable.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    internal sealed partial class ExpressionTreeAnalyzer : AbstractExprVisitor
    {
        private IOnlineVarRefProvider2 _onlineVarRefProvider;
        private Guid _gdOnlineApplication = Guid.Empty;
        /// <summary>
        /// The constructor replaces this instance with the caller's dictionary, so every reading
        /// added here lands in the caller's collection.
        /// </summary>
        private Dictionary<object, IOnlineVarRef> _onlineVarRefs = new Dictionary<object, IOnlineVarRef>();
        
        internal ExpressionTreeAnalyzer(Guid gdOnlineApplication, Dictionary<object, IOnlineVarRef> onlineVarRefs, IOnlineVarRefProvider2 onlineVarRefProvider)
        {
            _gdOnlineApplication = gdOnlineApplication;
            _onlineVarRefs = onlineVarRefs;
            _onlineVarRefProvider = onlineVarRefProvider;
        }


        /// <summary>
        /// Without an IOnlineVarRefProvider3, the key is the upper-cased expression text, so "a.b"
        /// and "A.B" both map to "A.B" and share one reading.
        /// </summary>
        internal static object GetKeyOfExpression(IOnlineVarRefProvider2 onvarrefprovider, IExpression exp)
        {
            if(onvarrefprovider is IOnlineVarRefProvider3)
            {
                return (onvarrefprovider as IOnlineVarRefProvider3).GetKeyOfExpression(exp);
            }
            else
            {
                return exp.ToString().ToUpperInvariant();
            }
        }

        /// <summary>
        /// In checking mode no watches are created; index sub-expressions are only being tested.
        /// </summary>
        private void AddWatch(IExpression exp)
        {
            if (_bCheckIndexAccessExpression)
            {
                return;
            }

            DoAddWatch(exp);
        }

        private void DoAddWatch(IExpression exp)
        {
            // The key is recomputed for each lookup and add; an expression already present is
            // skipped, so duplicates in the tree reuse one reading.
            if (!_onlineVarRefs.ContainsKey(GetKeyOfExpression(_onlineVarRefProvider, exp)))
            {
                // if watch has not already been added
                // fetch the watch from the provider if there is one
                bool bCreateWatch = false;
                if(_onlineVarRefProvider == null)
                {
                    bCreateWatch = true;
                }
                else
                {
                    IOnlineVarRefCreateArgumentsFactory fac = _onlineVarRefProvider.GetFactory();
                    // create watch with expression
                    IOnlineVarRefCreateArguments createargs = null;
                    // The newer factory interface receives the expression object itself; the older
                    // one receives only its text.
                    if (fac is IOnlineVarRefCreateArgumentsFactory2)
                    {
                        createargs = (fac as IOnlineVarRefCreateArgumentsFactory2).CreateInstance(exp);
                    }
                    else
                    {
                        createargs = fac.CreateInstance(exp.ToString());
                    }
                    IOnlineVarRef watch = _onlineVarRefProvider.GetVarRef(createargs);
                    // A null from the provider is not an error; it falls through to creating the
                    // watch through the language model.
                    if (watch != null)
                    {
                        _onlineVarRefs.Add(GetKeyOfExpression(_onlineVarRefProvider, exp), watch);
                    }
                    else
                    {
                        bCreateWatch = true;
                    }
                }

                if(bCreateWatch)
                {
                    // Any failure during lookup or creation is recorded, not thrown; a later
                    // failure overwrites an earlier one, so only the last is kept.
                    try
                    {
                        IVarRef varref = APEnvironment.LanguageModelMgr.GetVarReference(_gdOnlineApplication, "", exp.ToString(), -1, Guid.Empty);
                        IOnlineVarRef watch = APEnvironment.OnlineMgr.CreateWatch(varref);
                        _onlineVarRefs.Add(GetKeyOfExpression(_onlineVarRefProvider, exp), watch);
                    }
                    catch (Exception ex)
                    {
                        // add OnlineExpressionException reason
                        _onlineExpressionException = new OnlineExpressionException(exp.ToString(), ex.Message);
                        // error in expression -> exception is thrown outside
                    }
                }
            }
        }

		
		#region IExprVisitor Members
		
		public override void visit(IOperatorExpression op)
		{
            // Checking mode is entered only after AddWatch failed, so _onlineExpressionException
            // is set and its Expression can be reused.
            if (_bCheckIndexAccessExpression)
            {
                // In checking mode an operator is acceptable only if listed in
                // _htOperandCountIndexAccess; otherwise the error becomes IndexAccessNotResolvable
                // for the original expression.
                if (!_htOperandCountIndexAccess.ContainsKey(op.Code))
                {
                    _onlineExpressionException = new OnlineExpressionException(_onlineExpressionException.Expression, "", OnlineExpressionExceptionType.IndexAccessNotResolvable);
                }
                return;
            }

			if(this._htOperandCount.ContainsKey(op.Code))
			{
				foreach(IExpression exp in op.Operands)
				{
					exp.AcceptVisitor(this);
				}
			}
			else
			{
				this._onlineExpressionException = new OnlineExpressionException(op.ToString(), String.Format(Strings.UnsupportedOperator_Error, op.Code));
			}
		}

        public override void visit(IConversionExpression conv)
		{
            // Conversions inside an index are never treated as resolvable.
            if (_bCheckIndexAccessExpression)
            {
                _onlineExpressionException = new OnlineExpressionException(_onlineExpressionException.Expression, "", OnlineExpressionExceptionType.IndexAccessNotResolvable);
                return;
            }

			conv.Exp.AcceptVisitor(this);
		}

		public override void visit(ILiteralExpression literal)
		{
            if (_bCheckIndexAccessExpression)
            {
                return;
            }

			ILiteralValue literalValue = literal.LiteralValue;
			object literalsWithOutQuotes = null;

			TypeClass operandtype = TypeClass.OBJECT;

			// Integers become DINT and floats LREAL; any other literal kind leaves a null value
			// typed OBJECT.
			switch(literalValue.KindOf)
			{
				case KindOfLiteral.Bool:
					literalsWithOutQuotes = literalValue.Bool;
					operandtype = TypeClass.BOOL;
					break;
				case KindOfLiteral.Float:
					literalsWithOutQuotes = literalValue.Float;
					operandtype = TypeClass.LREAL;
					break;
				case KindOfLiteral.Integer:
					literalsWithOutQuotes = literalValue.SignedLong;
					operandtype = TypeClass.DINT;
					break;
				case KindOfLiteral.String:
					operandtype = literal.ConstantType;
					// The quotes stripped from the string value are restored, double for WSTRING
					// and single otherwise, so a STRING value abc is stored as 'abc'.
					char cAddQuote = operandtype == TypeClass.WSTRING ? '"' : '\'';
					literalsWithOutQuotes = String.Format("{1}{0}{1}", literalValue.String, cAddQuote);
					break;
				case KindOfLiteral.UnsignedInteger:
					literalsWithOutQuotes = literalValue.UnsignedLong;
					operandtype = TypeClass.UDINT;
					break;
			}

			object key = GetKeyOfExpression(_onlineVarRefProvider, literal);
			// Equal literals produce the same key, so only the first gets a ConstantOnlineVarRef.
			if(!_onlineVarRefs.ContainsKey(key))
			{
				_onlineVarRefs.Add(key, new ConstantOnlineVarRef(literalsWithOutQuotes, operandtype));
			}
		}

		public override void visit(IIndexAccessExpression indexaccess)
		{
            // The whole index access is watched first; the accesses are examined only if that left
            // an exception.
            AddWatch(indexaccess);
            // if there were no exceptions in AddWatch -> the IndexAccessExpression is resolvable
            if(_onlineExpressionException != null)
            {
                // the IndexAccessExpression is not resolvable 
                // -> the accesses could be resolvable
                IExpression[] expressions = indexaccess.Accesses;

                // The flag stays set after this loop, so later AddWatch calls on this analyzer
                // also create no watches.
                _bCheckIndexAccessExpression = true;
                
                foreach (IExpression exp in expressions)
                {
                    exp.AcceptVisitor(this);
                }
            }
		}

		public override void visit(ICompoAccessExpression compo)
		{
            AddWatch(compo);
		}


		public override void visit(IGlobalScopeExpression globexp)
		{
            AddWatch(globexp);
		}


		public override void visit(IVariableExpression variable)
		{
            AddWatch(variable);
		}
		public override void visit(IAddressExpression address)
		{
            AddWatch(address);
		}

        public override void visit(IDeRefAccessExpression deref)
		{
			AddWatch(deref);
		}

		#endregion

        #region other stuff 
        public int GetStatusCode()
        {
            return 0;
        }
        #endregion
	}
}
