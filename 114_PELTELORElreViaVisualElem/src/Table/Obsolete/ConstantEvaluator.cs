/*
 * Evaluates an expression tree to an int by visiting it. Literals give their value, names resolve
 * to declared constants whose initial values are evaluated recursively, and +, - and * combine
 * operands. GetValue is the entry point: it resets per-call state, stores the language model
 * context and owner POU name, runs the visitor, and throws ConstantEvaluatorException if no
 * handler produced a value. Handlers with empty bodies leave _bFound false, so those expression
 * kinds end in that exception. Component access sets _ownerSignature so that name lookup on its
 * right side can fall back to that signature. Sub-expressions and constant initialisers use fresh
 * instances with the same context and owner.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem.Table.Obsolete
{
	internal sealed class ConstantEvaluator : IExprVisitor
	{
		#region IExprVisitor Members

		/// <summary>
		/// Set only by handlers that produce a value; GetValue throws when it is still false after
		/// the visit.
		/// </summary>
		bool _bFound = false;

		int _iConstValue = 0;

		System.Guid _guidLanguageModelContext;

		/// <summary>
		/// Set by component access and read by the variable handler as a fallback scope; GetValue
		/// clears it at each call.
		/// </summary>
		ISignature _ownerSignature;

		/// <summary>
		/// Name of the POU whose constants are searched when the context lookup fails; compared
		/// case-insensitively in FindSignature.
		/// </summary>
		string _stOwner = null;

		public void visit(IWhileStatement whilst)
		{
			
		}

		public void visit(IRepeatStatement repeat)
		{
			
		}

		public void visit(IForStatement forloop)
		{
			
		}

		public void visit(IExitStatement exit)
		{
			
		}

		public void visit(IContinueStatement cont)
		{
			
		}

		public void visit(ISequenceStatement seq)
		{
			
		}

		public void visit(IAssignmentExpression assign)
		{
			
		}

		public void visit(IIfStatement ifst)
		{
			
		}

		public void visit(IReturnStatement returnst)
		{
			
		}

		public void visit(IJumpStatement gotost)
		{
			
		}

		public void visit(ILabelStatement label)
		{
			
		}

		public void visit(ICommentStatement comment)
		{
			
		}

		public void visit(IPragmaStatement pragma)
		{
			
		}

		public void visit(IExpressionStatement expstat)
		{
			
		}

		public void visit(ICallExpression call)
		{
			
		}

		/// <summary>
		/// Each operand is evaluated by a fresh evaluator with the same context and owner; a unary
		/// operator takes 0 as first operand, so unary minus gives 0 - x.
		/// </summary>
		public void visit(IOperatorExpression op)
		{
			// ops[0] is read without a length check. An operator with no operands throws here, and
			// GetValue turns that into its error.
			IExpression[] ops = op.Operands;
			// A single helper is reused for both operands, which works because GetValue resets its
			// state on each call.
			ConstantEvaluator constEx = new ConstantEvaluator();
			int iFirstOperand = constEx.GetValue(ops[0], _guidLanguageModelContext, _stOwner);
			int iSecondOperand = 0;
			// With one operand the value moves to the second slot and 0 becomes the first. For
			// example, a unary operand 5 with opPlus gives 0 + 5 = 5.
			if(ops.Length > 1)
				iSecondOperand = constEx.GetValue(ops[1], _guidLanguageModelContext, _stOwner);
			else
			{
				iSecondOperand = iFirstOperand;
				iFirstOperand = 0;
			}

			switch(op.Code) 
			{
				case Operator.opPlus: //+
					_iConstValue = iFirstOperand + iSecondOperand;
					break;
				case Operator.opMinus: //-
					_iConstValue = iFirstOperand - iSecondOperand;
					break;
				case Operator.opMultiply: //*					
					_iConstValue = iFirstOperand * iSecondOperand;
					break;
				// Any other operator, such as division, throws. Inside GetValue this exception is
				// caught and replaced by the no-constant-value error for the whole expression.
				default :
					throw new ConstantEvaluatorException(string.Format(Strings.ArrayBoundsInvalidOperator_Message, op.Code));
			}
			_bFound = true;
		}

		public void visit(IConversionExpression conv)
		{
			
		}

		public void visit(IThisExpression thisexp)
		{
			
		}

		public void visit(IBaseExpression baseexp)
		{
			
		}

		public void visit(ILiteralExpression literal)
		{
			// Literals are evaluated against the global signatures, and the unsigned flag returned
			// by GetInt is discarded.
			IScope global = APEnvironment.LanguageModelMgr.GlobalSignatures(false);
			ILiteralValue val = literal.Literal(global);
			bool unsigned = false;
			_iConstValue = val.GetInt(ref unsigned);
			_bFound = true;
		}

		public void visit(IAddressExpression address)
		{
			
		}

		public void visit(IVariableExpression variable)
		{
			IIdentifierInfo[] foundIis;
			// The first lookup uses the context GUID given to GetValue.
			IPreCompileContext preCompile = APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty);
			foundIis = preCompile.GetIdentifierInfo(_guidLanguageModelContext, variable.Name);

			string stOwnerLower = _stOwner.ToLowerInvariant();
			// If the context lookup fails, there are two fallbacks. Without an owner signature
			// from a component access, the owner POU is found by name and searched. With one, the
			// constant is read from that signature directly.
			if(foundIis == null || foundIis.Length == 0 || foundIis[0].Signature == null)
			{
				if(_ownerSignature == null)
				{
					preCompile = null;
					ISignature owner = FindSignature(_stOwner, out preCompile);
					if(owner != null && preCompile != null)
						foundIis = preCompile.GetIdentifierInfo(owner.ObjectGuid, variable.Name);
				}
				else
				{
					_iConstValue = DetermineConstantValue(_ownerSignature, variable.Name);
					_bFound = true;
				}
			}
			// Reached when the context lookup succeeded or the owner-POU search ran. If foundIis
			// is still null or empty, indexing throws, and GetValue reports no constant value.
			if(!_bFound)
			{
				_iConstValue = DetermineConstantValue(foundIis[0].Signature, variable.Name);
				_bFound = true;
			}
		}

		public void visit(IIndexAccessExpression indexaccess)
		{
			// Only the base variable is evaluated and the index is ignored, so A[3] yields the
			// value of A.
			indexaccess.Var.AcceptVisitor(this);
		}

		/// <summary>
		/// Handles Left.Right, where Left is looked up in the owner POU. The type name of that
		/// identifier is then searched as a POU, and its signature becomes _ownerSignature. If no
		/// POU has that name and the type name equals the left name, the identifier's own signature
		/// is used. Right is then visited, so its variable lookup can fall back to _ownerSignature.
		/// </summary>
		public void visit(ICompoAccessExpression compo)
		{
			IPreCompileContext preCompile = null;
			ISignature owner = FindSignature(_stOwner, out preCompile);
			if(owner != null && preCompile != null)
			{
				string sCompoVar = compo.Left.ToString().ToLowerInvariant();
				IIdentifierInfo[] foundIis = preCompile.GetIdentifierInfo(owner.ObjectGuid, sCompoVar);
				//because we don't know which type the constant has in the library, we get it from the sepcified user type
				if(foundIis != null && foundIis.Length > 0)
				{
					string sConstantFB = foundIis[0].Type.ToString().ToLowerInvariant();
					_ownerSignature = FindSignature(sConstantFB, out preCompile);
					if(_ownerSignature == null && sConstantFB.Equals(sCompoVar))
						_ownerSignature = foundIis[0].Signature;
				}
			}
			// Right is visited even when no owner was found; then the variable handler uses only
			// its normal lookups.
			compo.Right.AcceptVisitor(this);
		}

		public void visit(IDeRefAccessExpression deref)
		{
			// Dereference evaluates only the base expression.
			deref.Base.AcceptVisitor(this);
		}

		public void visit(IGlobalScopeExpression globexp)
		{
			
		}

		public void visit(IEmptyStatement empty)
		{
			
		}

		public void visit(ICaseRangeExpression caserange)
		{
			
		}

		public void visit(ICaseLabelStatement caselabel)
		{
			
		}

		public void visit(ICaseStatement casest)
		{
			
		}

		public void visit(IBreakPointStatement bpstate)
		{
			
		}

		public void visit(IDefineReference defref)
		{
			
		}

		public void visit(IVariableReference varref)
		{
			
		}

		public void visit(ITypeReference typeref)
		{
			
		}

		public void visit(IPouReference pouref)
		{
			
		}

		public void visit(IDefinedExpression defexp)
		{
			
		}
		public void visit(IPragmaOperatorExpression popexp)
		{
		}

		public void visit(IPragmaIfStatement pifst)
		{
			
		}

		public void visit(IDefineStatement defstate)
		{
			
		}

		public void visit(IHasTypeExpression hastype)
		{
			
		}

		public void visit(IHasAttributeExpression hasattribute)
		{
			
		}

		public void visit(IHasValueExpression hasvalue)
		{
			
		}

		public void visit(IPragmaAssertion assertion)
		{
			
		}

		#endregion

		/// <summary>
		/// Scans every precompile context and signature in order for an OrgName equal to stPouName,
		/// ignoring case. The first match wins and also sets pcc. With no match, both the result
		/// and pcc are null.
		/// </summary>
		ISignature FindSignature(string stPouName, out IPreCompileContext pcc)
		{
			ISignature owner = null;
			pcc = null;

			string sOwnerLower = stPouName.ToLowerInvariant();
			IPreCompileContext[] preCompiles = APEnvironment.LanguageModelMgr.PrecompileContexts;
			if(preCompiles != null && preCompiles.Length > 0)
			{
				int i = 0;
				int j = 0;
				bool bFound = false;
				while(i < preCompiles.Length && !bFound)
				{
					if(preCompiles[i].AllSignatures != null && preCompiles[i].AllSignatures.Length > 0)
					{
						for(j = 0; j < preCompiles[i].AllSignatures.Length && !bFound; j++)
						{
							if(preCompiles[i].AllSignatures[j].OrgName.ToLowerInvariant().Equals(sOwnerLower))
							{
								bFound = true;
								owner = preCompiles[i].AllSignatures[j];
								pcc = preCompiles[i];
							}
						}
					}
					// i advances only while nothing is found, so the outer loop ends right after a
					// match.
					if(!bFound)
						i++;
				}
			}
			return owner;
		}

		/// <summary>
		/// Looks up stConstantName among the signature's constants, ignoring case. A name that is
		/// not found returns 0. A match with no initial value throws. Otherwise the initialiser is
		/// evaluated by a fresh evaluator, so a constant such as N := M + 1 resolves M the same
		/// way.
		/// </summary>
		int DetermineConstantValue(ISignature signature, string stConstantName)
		{
			int iConstVal = 0;
			IVariable[] variables = signature.Constant;
			bool found = false;
			int i = 0;
			string stLowerVariableName = stConstantName.ToLowerInvariant();

			while(!found && i < variables.Length)
			{
				if(variables[i].Name.ToLowerInvariant().Equals(stLowerVariableName))
					found = true;
				else
					i++;
			}

			if(found)
			{
				IExpression expConstant = signature.Constant[i].Initial; 
				if(expConstant == null)
				{
					string stError = Strings.NoInitialValue_Error;
					throw new ConstantEvaluatorException(string.Format(stError, signature.Constant[i].Name));
				}
				ConstantEvaluator constantEvaluator = new ConstantEvaluator();
				iConstVal = constantEvaluator.GetValue(expConstant, _guidLanguageModelContext, _stOwner);
			}
			return iConstVal;
		}

		/// <summary>
		/// Resets per-call state before visiting, so one instance can be reused for several
		/// expressions.
		/// </summary>
		internal int GetValue(IExpression expr, Guid guidLanguageModelContext, string stOwner)
		{
			_bFound = false;
			_ownerSignature = null;
			_guidLanguageModelContext = guidLanguageModelContext;
			_stOwner = stOwner;

			try
			{
				expr.AcceptVisitor(this);
			}
			catch
			{
				_bFound = false;
			}

			if(!_bFound)
			{
				string stError = Strings.NoConstantValue_Error;
			    throw new ConstantEvaluatorException(String.Format(stError, expr.ToString()));
			}
			
			return _iConstValue;
		}
	}
}
