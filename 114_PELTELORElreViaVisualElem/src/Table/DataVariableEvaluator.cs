/*
 * Resolves a variable expression from a visualization to a language-model type and turns it into
 * either a declaration string or a table model. Each lookup first asks the application's
 * precompile context. If that yields info without a type, it falls back to the visualization's own
 * interface variables, and then to a member of such a variable written as "name.member", looked up
 * in the signature found for the variable's type. GetVariableDeclarationInfo and Evaluate share
 * this resolution order. Evaluate passes any resolved type on to TableDataProviderFactory. One
 * shared instance is created on the first read of Instance.
 */
using System;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem.Table.TableModel;

namespace PELTELOR.ElreVia.VisualElem.Table
{
	internal sealed class DataVariableEvaluator
	{
		#region singleton
		private DataVariableEvaluator()
		{
		}
		
		private static DataVariableEvaluator _instance = null;
		/// <summary>
		/// The constructor is private, so this property is the only way to get an evaluator; the
		/// instance is built on first access and then reused.
		/// </summary>
		internal static DataVariableEvaluator Instance
		{
			get
			{
				if(_instance == null)
				{
					_instance = new DataVariableEvaluator();
				}
				return _instance;
			}
		}
		#endregion
		
		/// <summary>
		/// Analyses sVariable as if it were written at the code location given by
		/// guidLanguageModelContext; both public methods treat a null result as an unusable
		/// expression.
		/// </summary>
		private IExpressionInfo GetVariableExpressionInfo(string sVariable, Guid guidLanguageModelContext, Guid guidAppl)
		{
    		// get the precompile context of the application. This is the entry point for many queries
    		IPreCompileContext preCompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(guidAppl);
    		
    		// get the information about the expression from the precompile context
    		// 1st param: context guid (where should code be executed)
    		// 2nd param: the expression to evaluate
    		IExpressionInfo expressionInfo = preCompileContext.GetExpressionInfo(guidLanguageModelContext, sVariable);
    		return expressionInfo;	
		}
		
		/// <summary>
		/// Returns an empty string when there is no expression info or no type was found; otherwise
		/// it returns the type text, prefixed with "REFERENCE TO " only for a direct visualization
		/// interface variable.
		/// </summary>
		internal string GetVariableDeclarationInfo(string sVariable, VisualizationContext context)
		{
			IExpressionInfo expressionInfo = GetVariableExpressionInfo(sVariable, context.LanguageModelContextGuid,context.ApplicationGuid);
			string varDefinition = string.Empty;
    		IType type = null;
			string stReferenceToKeyword = string.Empty;
    		if (expressionInfo == null)
    		{
    			return varDefinition;
    		}
    		// A null type with non-null info means the compiler context could not resolve the
    		// name, so the visualization's interface variables are tried next.
    		if (expressionInfo.Type == null)
    		{
    			type = DetermineVisuParameter(sVariable, context);
				if (type == null)
				{
					type = DetermineVisuParameterComponent(sVariable, context);
				}
				else
				{
					// The prefix is set only on this branch, so a type found through
					// DetermineVisuParameterComponent is shown without it.
					stReferenceToKeyword = "REFERENCE TO ";
				}
    		}
    		else
    		{
    			type = expressionInfo.Type;
    		}
    		
    		
			if (type != null)
			{
				varDefinition = stReferenceToKeyword + type.ToString();
			}
			
			return varDefinition;
		}
		
		internal ITableModel Evaluate(string sVariable, VisualizationContext context)
		{
			string sErrorMessageKey;
			return Evaluate(sVariable, context, out sErrorMessageKey);
		}
		
		/// <summary>
		/// The error key starts as the general invalid-array message and stays set even when a
		/// provider is returned, so it describes a failure only when the result is null.
		/// </summary>
		internal ITableModel Evaluate(string sVariable, VisualizationContext context, out string stErrorMessageKey)
		{			
    		IExpressionInfo expressionInfo = GetVariableExpressionInfo(sVariable, context.LanguageModelContextGuid,context.ApplicationGuid);
    			    		  
    		ITableDataProvider tableDataProvider = null;
    		IType type = null;
    		stErrorMessageKey = Strings.InvalidArrayVariable_Message;
    		if (expressionInfo == null)
    		{
    			// Null expression info is reported with the syntax-error key rather than the
    			// general one.
    			stErrorMessageKey = Strings.InvalidArrayVariableSyntacticallyWrong_Message;
    		}
    		else
    		{
    			if (expressionInfo.Type == null)
    			{
    				type = DetermineVisuParameter(sVariable, context);
					if (type == null)
					{
						type = DetermineVisuParameterComponent(sVariable, context);
					}
    			}
    			else
    			{
    				type = expressionInfo.Type;
    			}
    			if (type != null)
    			{
    				tableDataProvider = TableDataProviderFactory.Instance.getTableDataProvider(type, context, sVariable);
    			}
    		}

			return tableDataProvider;
		}		

		/// <summary>
		/// Reads the visualization object, lists its input, output and parameter interface
		/// variables, and takes the first whose upper-invariant name equals the upper-invariant
		/// sVariable; for example "myArr" matches "MYARR". Returns null if nothing matches.
		/// </summary>
		private IType DetermineVisuParameter(string sVariable, VisualizationContext context) 
		{
			IType type = null;
			IMetaObject visuObject = APEnvironment.ObjectMgr.GetObjectToRead(context.VisualizationProjectHandle, context.VisualizationObjectGuid);
			IVisualObject visualObject = (IVisualObject)visuObject.Object;
			IVisualInterfaceService visGUI = APEnvironment.CreateVisualInterfaceService();
			
			visGUI.Initialize(visualObject);
			IVisualInterfaceVariable[] interfaceVars = visGUI.GetVariables(GetVariablesRequest.InputOutputAndParameters);
			bool bFound = false;
			int iVar = 0;
			if (interfaceVars != null && interfaceVars.Length > 0)
			{
				string stVariableNameToSearch = sVariable.ToUpperInvariant();
				while(!bFound && iVar < interfaceVars.Length)
				{
					if (stVariableNameToSearch.Equals(interfaceVars[iVar].Name.ToUpperInvariant()))
					{
						bFound = true;
					}
					else
					{
						iVar++;
					}
				}
			}
			
			if (bFound)
			{
				// The interface variable's type is held as text, so it is scanned and parsed into
				// an IType here.
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(interfaceVars[iVar].Type, false, false, false, false);
		        IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
		        
		        type = parser.ParseTypeDeclaration();
				
			}
								
			return type;
		}
		
		/// <summary>
		/// Splits at the first dot: "inst.values" gives the interface variable "inst" and the
		/// upper-cased member "VALUES". A dot at position 0 or no dot gives null.
		/// </summary>
		private IType DetermineVisuParameterComponent(string sVariable, VisualizationContext context) 
		{
			IType type = null;
			
			int iSeperatorPos = sVariable.IndexOf('.');
			if (iSeperatorPos > 0)
			{
				string stVariableComponentName = sVariable.Substring(iSeperatorPos+1).ToUpperInvariant();
				sVariable=sVariable.Substring(0,iSeperatorPos);
				IType visuParamType = DetermineVisuParameter(sVariable, context);
				
				IPreCompileContext preCompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(context.ApplicationGuid);
				ISignature[] functionBlockSignatures = null;
				if (visuParamType != null)
				{
					// The signature is found by the text of the parameter's type, and only the
					// first signature returned is searched below.
					functionBlockSignatures = preCompileContext.FindSignature(visuParamType.ToString());
				}
				
				if(functionBlockSignatures != null && functionBlockSignatures.Length > 0)
				{
					// Members are searched in the order locals, inputs, outputs, in-outs, and the
					// first hit wins.
					IVariable foundVariable = SearchVariable(functionBlockSignatures[0].Locals, stVariableComponentName);
					if (foundVariable == null)
					{
						foundVariable = SearchVariable(functionBlockSignatures[0].Inputs, stVariableComponentName);
					}
					if (foundVariable == null)
					{
						foundVariable = SearchVariable(functionBlockSignatures[0].Outputs, stVariableComponentName);
					}
					if (foundVariable == null)
					{
						foundVariable = SearchVariable(functionBlockSignatures[0].InOuts, stVariableComponentName);
					}
					if (foundVariable != null)
					{
						type = foundVariable.Type;
					}
				}
				
			}

			return type;
		}
		
		/// <summary>
		/// Only the list names are upper-cased here, so stVariableName must already be upper-case.
		/// Null or empty arrays return null.
		/// </summary>
		private IVariable SearchVariable(IVariable[] variables, string stVariableName)
		{
			IVariable searchVariable = null;
			
			if (variables != null && variables.Length > 0)
			{
				bool bFoundVar = false;
				int iVar = 0;
				while(!bFoundVar && iVar < variables.Length)
				{
					if (variables[iVar].Name.ToUpperInvariant().Equals(stVariableName))
					{
						bFoundVar = true;
						searchVariable = variables[iVar];
					}
					else
					{
						iVar++;
					}
				}
			}
			
			return searchVariable;
		}
	}
}
