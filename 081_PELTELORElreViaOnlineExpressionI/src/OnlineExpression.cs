using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
	/// <summary>
	/// Represents a compiled an online connected ST-Expression.  
	/// </summary>
	public sealed class OnlineExpression : IOnlineExpression3
	{
		private IExpression _expression;
		private string _stConversionFunctionCall;
        private object _prevValue;
		private ExpressionTreeEvaluator _expressionTreeEvaluator;
		private IOnlineVarRefProvider2 _onlineVarRefProvider;
		private IScope _scope;

        #region types with different size
		private static Dictionary<TypeClass, TypeClass> _htGreaterType = new Dictionary<TypeClass, TypeClass>();
		/// <summary>
		/// Maps each integer or real type to the next wider type of the same family, e.g. INT to
		/// DINT, used to build a narrowing conversion around the evaluated result.
		/// </summary>
		static OnlineExpression()
		{
			_htGreaterType.Add(TypeClass.SINT, TypeClass.INT);
			_htGreaterType.Add(TypeClass.INT, TypeClass.DINT);
			_htGreaterType.Add(TypeClass.DINT, TypeClass.LINT);
			_htGreaterType.Add(TypeClass.BYTE, TypeClass.WORD);
			_htGreaterType.Add(TypeClass.WORD, TypeClass.DWORD);
			_htGreaterType.Add(TypeClass.DWORD, TypeClass.LWORD);
			_htGreaterType.Add(TypeClass.USINT, TypeClass.UINT);
			_htGreaterType.Add(TypeClass.UINT, TypeClass.UDINT);
			_htGreaterType.Add(TypeClass.UDINT, TypeClass.ULINT);
			_htGreaterType.Add(TypeClass.REAL, TypeClass.LREAL);
		}
        #endregion

        private OnlineExpressionException _onlineExpressionException;
		private Guid _gdOnlineApplication = Guid.Empty;
		private Dictionary<object, IOnlineVarRef> _onlineVarRefs = new Dictionary<object, IOnlineVarRef>();
		private Dictionary<object, object> _prevValues = new Dictionary<object, object>();

        internal OnlineExpression(Guid gdOnlineApplication, IExpression expression, TypeClass resultType, IOnlineVarRefProvider2 onlineVarRefProvider)
        {
            // A missing type is accepted only when a provider supplies the watches.
            if (expression == null)
            {
                throw new ArgumentNullException("expression", "expression necessary for creating an OnlineExpression");
            }
            else if (expression.Type == null && onlineVarRefProvider == null)
            {
                throw new ArgumentException("expression", "expression with a valid type necessary for creating an OnlineExpression");
            }

            _gdOnlineApplication = gdOnlineApplication;
            _expression = expression;
            _resultingType = TypeClass.OBJECT;
            _onlineVarRefProvider = onlineVarRefProvider;

            // For a mapped result type the evaluated text is wrapped in a conversion from the
            // wider type, e.g. INT gives "DINT_TO_INT({0})". ANY and unmapped types leave the
            // result type as OBJECT so the expression's own type is reported.
            if (TypeClass.ANY != resultType && _htGreaterType.ContainsKey(resultType))
            {
                TypeClass greaterType = _htGreaterType[resultType];
                // if e.g. resultType is INT, convert all types with lower implicit conversion and not REAL or LREAL to INT
                _stConversionFunctionCall = String.Format("{0}_TO_{1}", greaterType, resultType);
                _stConversionFunctionCall += "({0})";

                _resultingType = resultType;
            }
            ExpressionTreeAnalyzer analyzer = new ExpressionTreeAnalyzer(_gdOnlineApplication, _onlineVarRefs, _onlineVarRefProvider);
            // The analyzer fills _onlineVarRefs directly; its exception is kept instead of thrown,
            // and State then reports Invalid.
            _expression.AcceptVisitor(analyzer);
            _onlineExpressionException = analyzer.Exception;
            _ehOnline = new OnlineVarRefEventHandler(OnOnlineVarRefChanged);
            // Every reading, constants included, forwards its Changed event to this expression's
            // Changed.
            foreach (IOnlineVarRef onlinevar in _onlineVarRefs.Values)
            {
                onlinevar.Changed += _ehOnline;
            }
        }

        internal OnlineExpressionException Exception
        {
            get
            {
                return _onlineExpressionException;
            }
        }

        private bool HasChanged()
        {
            bool bChanged = false;
            object newVal = null;
            // An empty snapshot means first evaluation, which always counts as changed and records
            // all current values. After Release the dictionaries are empty, so this path runs
            // again.
            if (_prevValues.Count == 0)
            {   // first evaluation
                bChanged = true;
                foreach (object key in _onlineVarRefs.Keys)
                {
                    newVal = _onlineVarRefs[key].Value;
                    _prevValues.Add(key, newVal);
                }
            }
            else
            {
                object oldVal = null;
                foreach (object key in _onlineVarRefs.Keys)
                {
                    oldVal = _prevValues[key];
                    newVal = _onlineVarRefs[key].Value;
                    // A new null is never treated as a change and is not stored, so a value
                    // returning from null to its earlier value is not noticed.
                    if (newVal != null && (oldVal == null || !oldVal.Equals(newVal)))
                    {
                        bChanged = true;
                        _prevValues.Remove(key);
                        _prevValues.Add(key, newVal);
                    }
                }
            }
            return bChanged;
        }

        #region IOnlineExpression Members

        /// <summary>
        /// Suspend all reads and writes.
        /// </summary>
        /// <remarks>
        /// 	<para>
        /// The must be called before the connection to the device is going offline (Control.IDeviceCommand.Logout).
        /// </para>
        /// 	<para>
        /// The operation must complete within 1 second.
        /// </para>
        /// </remarks>
        public void SuspendMonitoring()
        {
            foreach (IOnlineVarRef onlinevar in _onlineVarRefs.Values)
            {
                onlinevar.SuspendMonitoring();
            }
        }

        /// <summary>
        /// Resume all reads and writes.
        /// </summary>
        /// <remarks>
        /// <para>This is only called after <see cref="PELTELOR.ElreVia.OnlineExpressionInterpreter.OnlineExpression.SuspendMonitoring"/> has been called. </para>
        /// 	<para>
        /// The operation must complete within 1 second.
        /// 	</para>
        /// </remarks>
        public void ResumeMonitoring()
        {
            foreach (IOnlineVarRef onlinevar in _onlineVarRefs.Values)
            {
                onlinevar.ResumeMonitoring();
            }
        }

        /// <summary>
        /// Gets the state of the online connected variable.
        /// </summary>
        /// <value>One of the <see cref="PELTELOR.ElreVia.Core.Online.VarRefState"/> values.</value>
        public VarRefState State
        {
            get
            {
                int goodcount = 0;
                int queuedcount = 0;
                VarRefState varState = VarRefState.Unknown;
                foreach (IOnlineVarRef onlinevar in _onlineVarRefs.Values)
                {
                    switch (onlinevar.State)
                    {
                        case VarRefState.Good:
                            goodcount++;
                            break;
                        case VarRefState.Queued:
                            queuedcount++;
                            break;
                        // Only the first state other than Good or Queued is kept; later ones are
                        // ignored.
                        default:
                            if (varState == VarRefState.Unknown)
                            {
                                varState = onlinevar.State;
                            }
                            break;
                    }
                }
                VarRefState ret = VarRefState.Unknown;
                if (_onlineExpressionException != null)
                {
                    ret = VarRefState.Invalid;
                }
                else if (goodcount > 0 && queuedcount == 0 && varState == VarRefState.Unknown)
                {
                    ret = VarRefState.Good;// all vars are good, the expression must still be evaluatable
                    try
                    {
                        // This evaluation also updates the change snapshot and cached value as a
                        // side effect.
                        object val = Value; // calculate value of expression --> throws exception if expression is not evaluatable, if no exception -> value can be used
                        if (val == null)
                        {
                            ret = VarRefState.Invalid;
                        }
                    }
                    catch 
                    {
                        ret = VarRefState.Invalid;
                    }
                }
                else if (queuedcount > 0 && varState == VarRefState.Unknown)
                {
                    ret = VarRefState.Queued; // no var has a state other than good or queued, but some are queued
                }
                else if (varState != VarRefState.Unknown)
                {
                    ret = varState; // the first state other than good or queued is taken
                }

                return ret;
            }
        }

        /// <summary>
        /// Gets the current value of the online connected expression.
        /// </summary>
        /// <value>The current value.</value>
        /// <exception cref="Exception">If this call cannot be execute, an exception is thrown with an explanation. </exception>
        /// <remarks>You can use the .NET <see cref="System.Convert"/> class to convert the returned object. The returned object has one of the following types:
        /// 	<para><see cref="System.Boolean"/></para>
        /// 	<para><see cref="System.SByte"/></para>
        /// 	<para><see cref="System.Byte"/></para>
        /// 	<para><see cref="System.Int16"/></para>
        /// 	<para><see cref="System.UInt16"/></para>
        /// 	<para><see cref="System.Int32"/></para>
        /// 	<para><see cref="System.UInt32"/></para>
        /// 	<para><see cref="System.Int64"/></para>
        /// 	<para><see cref="System.UInt64"/></para>
        /// 	<para><see cref="System.Single"/></para>
        /// 	<para><see cref="System.Double"/></para>
        /// 	<para><see cref="System.String"/></para>
        /// </remarks>
        public object Value
        {
            get
            {
                if (_expressionTreeEvaluator == null)
                {
                    _expressionTreeEvaluator = new ExpressionTreeEvaluator(_gdOnlineApplication, _expression, _onlineVarRefs, _onlineVarRefProvider);
                }

                object retVal = null;
                // Re-evaluation happens only when a reading changed; otherwise the cached result
                // of the last evaluation is returned.
                if (HasChanged())
                {
                    // The evaluator produces the expression as constant text with current readings
                    // substituted; it is re-parsed, typified and folded to a literal in the
                    // application's global scope.
                    string stConstantExpression = _expressionTreeEvaluator.ConstantExpression;
                    if (_stConversionFunctionCall != null)
                    {
                        stConstantExpression = String.Format(_stConversionFunctionCall, stConstantExpression); 
                    }
                    IExpression exp = OnlineExpressionInterpreter.ParseExpression(stConstantExpression);
                    IExpressionTypifier2 typifier = (IExpressionTypifier2)((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateTypifier(_gdOnlineApplication, -1, false, false);
                    typifier.TypifyExpression(exp);
                    // The global scope is created once and reused for all later evaluations.
                    if (_scope == null)
                    {
                        ICompileContext cptx = APEnvironment.LanguageModelMgr.GetCompileContext(_gdOnlineApplication);
                        _scope = cptx.CreateGlobalIScope();
                    }

                    ILiteralValue literalValue = exp.Literal(_scope);
                    if (literalValue == null)
                    {
                        throw new OnlineExpressionException(_expression.ToString(), String.Format(Strings.EvaluateLiteral_Error, stConstantExpression));
                    }
                    switch (literalValue.KindOf)
                    {
                        case KindOfLiteral.Bool:
                            retVal = literalValue.Bool;
                            break;
                        case KindOfLiteral.Float:
                            retVal = literalValue.Float;
                            break;
                        case KindOfLiteral.Integer:
                            retVal = literalValue.SignedLong;
                            break;
                        case KindOfLiteral.String:
                            retVal = literalValue.String;
                            break;
                        case KindOfLiteral.UnsignedInteger:
                            retVal = literalValue.UnsignedLong;
                            break;
                        default:
                            throw new OnlineExpressionException(_expression.ToString(), String.Format(Strings.UnexpectedLiteralType_Error, literalValue.ToString()));
                    }

                    // DATE and DT results are converted from seconds since 1970; TOD is taken
                    // modulo one day, 86400000 ms, before converting from milliseconds, e.g.
                    // 90000000 becomes 3600000, i.e. 01:00.
                    if (_expression != null && _expression.Type != null)
                    {
                        switch (_expression.Type.Class)
                        {
                            case TypeClass.DATE:
                            case TypeClass.DT:
                                retVal = Utilities.ApplyConversionFactor(_expression, retVal);
                                retVal = Utilities.ConvertFromSecondsSince1_1_1970(retVal);
                                break;
                            case TypeClass.TOD:
                                retVal = Utilities.ApplyConversionFactor(_expression, retVal);
                                retVal = Utilities.ConvertFromMillisecondsSince1_1_1970(Convert.ToInt64(retVal) % (24*3600*1000));
                                break;
                        }
                    }

                    _prevValue = retVal;
                }
                else
                {
                    retVal = _prevValue;
                }
                return retVal;
            }
        }

        /// <summary>
        /// Releases this instance from the onlinemanager. 
        /// </summary>
        public void Release()
        {
            // Each reading is released and unhooked; the maps are then cleared, so Value
            // afterwards rebuilds its evaluator on an empty set.
            foreach(IOnlineVarRef onlinevar in _onlineVarRefs.Values)
            {
                onlinevar.Release();
                onlinevar.Changed -= _ehOnline;
            }
            _onlineVarRefs.Clear();
            _prevValues.Clear();
            _prevValue = null;
            _expressionTreeEvaluator = null;
        }

        public IExpression Expression
        {
            get
            {
                return _expression;
            }
        }

        private TypeClass _resultingType;
        public TypeClass ResultingType
        {
            get
            {
                // OBJECT means no result type was forced in the constructor, so the expression's
                // own type class is used.
                if (_resultingType != TypeClass.OBJECT || _expression.Type == null)
                {
                    return _resultingType;
                }
                else
                {
                    return _expression.Type.Class;
                }
            }
        }

        private OnlineVarRefEventHandler _ehOnline;
        /// <summary>
        /// Occurs when the expression has changed since the last notification.
        /// </summary>
        public event OnlineExpressionEventHandler Changed;

        public ICompiledType ResultingCompiledType
        {
            get
            {
                if(_expression == null)
                {
                    return null;
                }

                return _expression.Type;
            }
        }

        private void OnOnlineVarRefChanged(IOnlineVarRef varRef)
        {
            if (this.Changed != null)
            {
                this.Changed(this);
            }
        }

        public bool Reached
        {
            get 
            {
                foreach (IOnlineVarRef ovr in _onlineVarRefs.Values)
                {
                    if (ovr is IOnlineVarRef5 
                        && !(ovr as IOnlineVarRef5).Reached)
                    {
                        return false;
                    }
                }
                // Every watch implementing IOnlineVarRef5 must be reached, and at least one
                // non-constant reading must exist; an expression of constants only is never
                // reached.
                return _onlineVarRefs.Values.Count(ovr => !(ovr is ConstantOnlineVarRef)) > 0;
            }
        }

        public bool FlowControl
        {
            get
            {
                foreach (IOnlineVarRef ovr in _onlineVarRefs.Values)
                {
                    if (ovr is IOnlineVarRef5
                        && !(ovr as IOnlineVarRef5).FlowControl)
                    {
                        return false;
                    }
                }
                // False when there are no readings at all.
                return _onlineVarRefs.Values.Count > 0;
            }
        }

        public void SetOnlineVarRef(string stVariable, IOnlineVarRef onlineVar)
        {
            foreach(object key in _onlineVarRefs.Keys)
            {
                // Compares against the upper-cased name, so it only matches keys built from
                // upper-cased text; the cast throws for keys that are not strings. Unknown names
                // are ignored, and the new reading gets the Changed handler.
                if((string)key == stVariable.ToUpper())
                {
                    _onlineVarRefs[key] = onlineVar;
                    if (onlineVar != null)
                    {
                        onlineVar.Changed += _ehOnline;
                    }
                    return;
                }
            }
        }
		#endregion
	}
}
