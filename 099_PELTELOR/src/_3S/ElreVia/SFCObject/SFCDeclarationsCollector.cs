/*
 * Walks an SFC chart as a visitor and builds the IEC variable declarations the chart needs. Steps,
 * transitions and action associations each append into their own builder as they are visited,
 * through the shared AddDeclaration. Branches, segments, macros and steps pass the visitor on to
 * their children. Named parallel branches also store the labels collected inside them. The
 * Declarations property joins the flag block and the three builders, so it should be read only
 * after the whole tree has been visited.
 */
namespace PELTELOR.ElreVia.SFCObject
{
	#region Namespaces (since including namespaces inside namespace is violaiting coding convention)

	using System;
	
	using System.Collections;
	using System.Collections.Generic;
	
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Utilities;
	
	#endregion

	internal class SFCDeclarationsCollector : ISFCElementVisitor
	{
		/// <summary>
		/// Appended to a transition's variable name to form the second, temporary variable that
		/// VisitTransition declares when CalcActiveTransOnly is set.
		/// </summary>
		public static readonly string TRANSITION_TMPVAR_POSTFIX = "__";

		private LStringBuilder _sbSteps = new LStringBuilder();
		private LStringBuilder _sbTransitions = new LStringBuilder();
		private LStringBuilder _sbActions = new LStringBuilder();
		/// <summary>
		/// Remembers action associations by name so that each action gets one declaration, however
		/// many steps use it.
		/// </summary>
		private LDictionaryCI<ISFCActionAssociation> _actions = new LDictionaryCI<ISFCActionAssociation>();
		/// <summary>
		/// Maps a parallel branch name to the labels collected inside that branch, and is exposed
		/// through BranchLabels.
		/// </summary>
		private LDictionaryCI<IList> _branches = new LDictionaryCI<IList>();
		private ISFCImplementationObject _impl = null;
		private string _stNamespace;
		private SFCProperty _property;

		public SFCDeclarationsCollector(ISFCImplementationObject impl, string stNamespace, SFCProperty property)
		{
			this._stNamespace = stNamespace;
			this._impl = impl;
			this._property = property;
		}
		
		/// <summary>
		/// Appends one hidden declaration for the element, and skips the element when it has no
		/// variable name or type. bTmp adds the postfix and leaves out the sfc-variable and custom
		/// attributes. bInit adds an initializer. For example, a variable X of type T with bInit
		/// set gives "X : T := (_x := TRUE);".
		/// </summary>
		private void AddDeclaration(ISFCElement element, bool bInit, bool bIgnore, bool bTmp, LStringBuilder sb)
		{
			string stType = element.GetVariableType(this._stNamespace);
			if (null != element.VariableName && null != stType)
			{
				string stIdent = element.VariableName;
				if (null != stIdent)
				{
					if (bTmp)
					{
						stIdent = stIdent + TRANSITION_TMPVAR_POSTFIX;
					}
					sb.Append("\t{attribute 'hide'}\r\n");
					if (bIgnore)
						sb.Append("\t{attribute 'ignore-duplicate'}\r\n");
					
					// non-temporary SFC variables are marked
					if (!bTmp)
					{
						// The sfc-variable attribute is written only when the compiler version is
						// at least the one given here.
						if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 10))
							sb.Append("\t{attribute 'sfc-variable'}\r\n");
					
						// custom attributes are injected
						foreach (ISFCAttribute attr in element.Attributes)
						{
							ISFCAttributeDescription desc = this._impl.GetAttributeDescription(attr.AttributeId);
							
							// An attribute is emitted only when its value differs from its
							// default, compared without regard to case, so attributes left at
							// their defaults add nothing.
							if (String.Compare(attr.Value.Value,attr.Value.Default, StringComparison.OrdinalIgnoreCase) != 0)
									sb.AppendFormat("\t{{attribute {0} := {1}}}\r\n", Common.BuildIECString(desc.Identifier), Common.BuildIECString(attr.Value.SymbolicValue));
							
						}
					}
					if (bInit)
						sb.AppendFormat("\t{0} : {1} := (_x := TRUE);\r\n", stIdent, stType);
					else
						sb.AppendFormat("\t{0} : {1};\r\n", stIdent, stType);
				}
			}
		}

		/// <summary>Get a declaration list for the method containing all necessary
		/// SFC flag, step and transitions.</summary>
		public string FlagDeclarations
		{
			// Puts every flag that is both used and declared into one VAR block with implicit on.
			// The two analyze-expression helpers depend only on their own flag's Use setting and
			// on the analyzation feature being enabled.
			get
			{
				LStringBuilder sb = new LStringBuilder();
				sb.Append("{implicit on}\r\nVAR\r\n");
				AddFlagVariable(sb, Flags.stepStartDef);
				AddFlagVariable(sb, Flags.boolPosDef);
				AddFlagVariable(sb, Flags.macroEquation);
				AddFlagVariable(sb, Flags.calcEquation);
				AddFlagVariable(sb, Flags.macroInit);
				AddFlagVariable(sb, Flags.activeVariables);
				AddFlagVariable(sb, Flags.boolNegDef);
				AddFlagVariable(sb, Flags.boolCalculation);
				AddFlagVariable(sb, Flags.stepCalculation);
				AddFlagVariable(sb, Flags.tipFlag);
				AddFlagVariable(sb, Flags.tipInit);
				AddFlagVariable(sb, Flags.timerStart);
				if(Common.UseAnalyzationFeature)
				{
					AddFlagVariable(sb, Flags.analyzeExpression);
					AddFlagVariable(sb, Flags.analyzeExpressionTable);
					ISFCPropertyFlagData data = this._property.GetFlagData(Flags.analyzeExpression);
					if(data.Use)
					{
						// On newer compilers the helper is marked ignore-duplicate only when the
						// flag is also declared.
						if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0) && data.Declare)
							sb.Append("\t{attribute 'ignore-duplicate'}\r\n");
						sb.Append("\t__AnalyzeExpression : AnalyzeExpression;\r\n");
					}
					data = this._property.GetFlagData(Flags.analyzeExpressionTable);
					if(data.Use)
					{
						if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0) && data.Declare)
							sb.Append("\t{attribute 'ignore-duplicate'}\r\n");
						sb.Append("\t__AnalyzeExpressionTable : AnalyzeExpressionTable;\r\n");
					}
				}
				
				sb.Append("END_VAR\r\n{implicit off}\r\n");
				return sb.ToString();
			}
		}
		
		/// <summary>Get a declaration list for the sfc method containing all necessary
		/// SFC flag, step and transitions.</summary>
		public string Declarations
		{
			// Returns the flag block followed by a second VAR block that holds the tip helpers,
			// then actions, steps and transitions in that order, and finally __InitLocalActions on
			// newer compilers.
			get 
			{
				LStringBuilder sb = new LStringBuilder();
				sb.Append(this.FlagDeclarations);
				sb.Append("{implicit on}\r\nVAR\r\n");
				
				// define simulation help variables: TipToolExist and TipToolEdge
				if(this.FlagUsed(Flags.tipFlag))
				{
					sb.Append("{attribute 'ignore-duplicate'}\r\n");
					sb.Append("__SFCTipSave: BOOL\r\n;");
					sb.Append("{attribute 'ignore-duplicate'}\r\n");
					sb.Append("__SFCTipEdge: BOOL\r\n;");
				}
				sb.Append(this._sbActions);
				sb.Append(this._sbSteps);
				sb.Append(this._sbTransitions);				
				if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,7,0))
				{
					sb.Append("\t{attribute 'hide'}\r\n");
					sb.Append("\t{attribute 'ignore-duplicate'}\r\n");
					sb.Append("\t__InitLocalActions: BOOL;\r\n");
				}
				sb.Append("END_VAR\r\n{implicit off}\r\n");
				return sb.ToString();
			}
		}
		
		public LDictionaryCI<IList> BranchLabels
		{
			get { return this._branches; }
		}
		
		/// <summary>
		/// Records a parallel branch the first time its non-empty identifier is seen, using a
		/// separate SFCBranchLabelCollector. Every branch, parallel or not, then has each of its
		/// segments visited.
		/// </summary>
		public void VisitBranch(ISFCBranch sfcbranch)
		{
			if (sfcbranch.Parallel)
			{
				string stIdent = Common.GetIdentifier(sfcbranch.Name);
				if (!string.IsNullOrEmpty(stIdent) && !this._branches.ContainsKey(stIdent))
				{
					SFCBranchLabelCollector labelCollector = new SFCBranchLabelCollector();
					sfcbranch.Accept(labelCollector);
					this._branches.Add(sfcbranch.Name.Value.Value, labelCollector.Labels);
				}
			}
			for (int i = 0; i < sfcbranch.SegmentCount; i++)
			{
				sfcbranch.GetSegment(i).Accept(this);
			}
		}

		public void VisitTransition(ISFCTransition sfctrans)
		{
			this.AddDeclaration(sfctrans, false, false, false, this._sbTransitions);
			// When only active transitions are calculated, each transition gets a second
			// declaration with the temporary postfix.
			if (this.CalcActiveTransOnly)
				this.AddDeclaration(sfctrans, false, false, true, this._sbTransitions);
		}

		public void VisitSegment(ISFCSegment sfcsegment)
		{
			for (int i = 0; i < sfcsegment.ElementCount; i++)
			{
				sfcsegment.GetElement(i).Accept(this);
			}
		}

		public void VisitStep(ISFCStep sfcstep)
		{
			// Step variables are marked ignore-duplicate, and only the init step gets the TRUE
			// initializer.
			this.AddDeclaration(sfcstep, sfcstep.InitStep, true, false, this._sbSteps);
			for (int i = 0; i < sfcstep.ActionCount; i++)
			{
				sfcstep.GetActionAssociation(i).Accept(this);
			}
		}

		public void VisitActionAssociation(ISFCActionAssociation sfcaa)
		{
			// Only the first association with a given name is declared. Later ones with the same
			// name are ignored.
			if (!this._actions.ContainsKey(sfcaa.Name.Value.Value))
			{
				this._actions[sfcaa.Name.Value.Value] = sfcaa;
				this.AddDeclaration(sfcaa, false, true, false, this._sbActions);
			}
		}

		public void VisitJump(ISFCJump sfcjump)
		{
		}
		
		public void VisitMacro(ISFCMacro sfcmacro)
		{
			sfcmacro.GetSegment().Accept(this);
		}
		
		/// <summary>
		/// Looks up the flag's variable name and type by the flag's integer value in two parallel
		/// tables, and writes the declaration only when the flag is both used and declared.
		/// </summary>
		private void AddFlagVariable(LStringBuilder sb, Flags flag)
		{
			ISFCPropertyFlagData data = this._property.GetFlagData(flag);
			if(data.Use && data.Declare)
			{
				sb.Append("\t{attribute 'ignore-duplicate'}\r\n");
				sb.AppendFormat("\t{0} : {1};\r\n", FlagDefinition.FLAGS_VARIABLE[(int)flag], FlagDefinition.FLAGS_VARIABLE_TYPE[(int)flag]);
			}
		}
		
		private bool FlagUsed(Flags flag)
		{
			ISFCPropertyFlagData data = this._property.GetFlagData(flag);
			return data.Use;
		}
	
		private bool CalcActiveTransOnly
		{
			get
			{
				return this._property.CalcActiveTransOnly;
			}
		}
	}
}
