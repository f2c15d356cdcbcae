using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
  using LanguageModel = PELTELOR.ElreVia.Core.LanguageModel;

  /// <summary>
  /// This interaction will be realized by ST-coding
  /// </summary>
  [TypeGuid("{6302D3FE-6EA5-4C42-819A-A9734A133B3D}")]
#pragma warning disable 618
  [StorageVersion("3.3.0.0")]
#pragma warning restore 618
  public class STSnippetInputAction : Core.Objects.GenericObject2, IInputAction
#pragma warning disable 618
    , VisuGenerated.IIntegratedVisuInputAction
    , IInputAction2
    , IInputAction3
    , IInputAction4
    , IInputActionSupportsRefactoring
    , IInputActionSupportsGenericRefactoring
#pragma warning restore 618
  {
    [Core.Objects.DefaultDuplication(Core.Objects.DuplicationMethod.ResolvesReferences)]
    [Core.Objects.DefaultSerialization("STSnippet")]
#pragma warning disable 618
    [StorageVersion("3.3.0.0")]
#pragma warning restore 618
    private string _stSnippet = string.Empty;
    private string _stMessage = string.Empty;
    private VisuGenerated.IInputVariable[] _inputVariables = null;
    private Guid _guidApplication = Guid.Empty;

    /// <summary>
    /// This flag is used to determine 
    /// if the error which leads to Available.UnAvailable is a special case 
    /// in which the input action doesn't supports all target visu features.
    /// </summary>
    private bool _bNotSupportedTargetVisuFeature = false;

    /// <summary>
    /// Default constructor
    /// </summary>
    public STSnippetInputAction()
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>  
    /// <param name="stSnippet">ST-snippet</param> 
    public STSnippetInputAction(string stSnippet)
    {
      if (stSnippet == null)
      {
        // ArgumentNullException takes a parameter name, but here the null argument itself is
        // passed, so the exception carries no parameter name.
        throw new ArgumentNullException(stSnippet);
      }

      _stSnippet = stSnippet;
    }

    /// <summary>
    /// Returns the first snippet line as string representation.
    /// </summary>
    /// <returns>First line as string.</returns>
    public override string ToString()
    {
      // Split always returns at least one element, even for an empty snippet, so the else branch
      // is never taken and an empty snippet yields an empty string.
      string[] stLines = _stSnippet.Split('\n');
      if (stLines.Length != 0)
        return stLines[0];
      else
        return _stSnippet;
    }

    /// <summary>
    /// Get the snippet.
    /// </summary>
    internal string Snippet
    {
      get
      {
        return _stSnippet;
      }

      set
      {
        if (value == null)
          throw new ArgumentNullException("Snippet");
        _stSnippet = value;
      }
    }
    #region IInputAction Member
    /// <summary>
    /// Generates ST code
    /// </summary>
    /// <param name="data">InputCodeGenerationData</param>
    /// <returns>ST</returns>
    public string GenerateSTCode(IInputCodeGenerationData data)
    {

      StringBuilder sb = new StringBuilder(100 + _stSnippet.Length);

      // Disable implicit-pragma of reactor, note: line directive must not be emitted before.
      sb.Append("{implicit on}\r\n");

      if (CompilerVersions.GE_3_3_2_0)
        sb.AppendFormat("{{p {0}}}{1}", data.BasePosition, _stSnippet);
      else
        sb.Append(_stSnippet);

      // Restore implicit-pragma of reactor
      sb.Append("{implicit off}\r\n");

      return sb.ToString();
    }

    /// <summary>
    /// Loads the action
    /// </summary>
    /// <param name="control">STSnippetInputActionControl</param>
    /// <param name="elem">A IVisualElem</param>
    public void Load(Control control, IVisualElem elem)
    {
      if (control == null)
        throw new ArgumentNullException("control");

      // Only the dedicated editor control can carry the snippet text, so any other control type is
      // rejected before the cast.
      if (!(control is STSnippetInputActionControl))
        throw new ArgumentException("control");

      STSnippetInputActionControl ctrl = (STSnippetInputActionControl)control;

      // Without an element, the editor gets no project or object context and shows only the text.
      if (elem != null)
      {
        // The primary project is assumed here; the overload taking a project handle resets the
        // context right after this call.
        int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
        ctrl.SetObject(nProjectHandle, elem.OwningObjectGuid);
      }
      ctrl.STContent = _stSnippet;
    }

    /// <summary>
    /// Stores the action
    /// </summary>
    /// <param name="control">STSnippetInputActionControl</param>
    public void Save(Control control)
    {
      if (control == null)
        throw new ArgumentNullException("control");

      if (!(control is STSnippetInputActionControl))
        throw new ArgumentException("control");

      STSnippetInputActionControl ctrl = (STSnippetInputActionControl)control;

      // The editor content replaces the snippet unchanged; it is not parsed or validated until
      // Initialize runs.
      _stSnippet = ctrl.STContent;
    }
    #endregion

    #region IFindReplace Member
    /// <summary>
    /// Returns an array of <see cref="_3S.ElreVia.Core.Objects.SearchableTextBlock" />'s for this instance.
    /// </summary>
    /// <returns></returns>
    public Core.Objects.SearchableTextBlock[] GetSearchableTextBlocks()
    {
      // Lines are split on '\n' alone, so a '\r' from CRLF text stays at the end of each block.
      string[] stLines = _stSnippet.Split('\n');
      Core.Objects.SearchableTextBlock[] oSearchableTextBlocks = new Core.Objects.SearchableTextBlock[stLines.Length];
      int nTextBlockCount = 0;
      foreach (string stLine in stLines)
      {
        oSearchableTextBlocks[nTextBlockCount] = new Core.Objects.SearchableTextBlock();
        oSearchableTextBlocks[nTextBlockCount].Text = stLine;
        // The second position id is the zero-based line index; Replace recovers it from the low 6
        // bits of the id, so this scheme addresses at most 64 lines.
        oSearchableTextBlocks[nTextBlockCount].PositionIds = new long[] { -1, nTextBlockCount };
        oSearchableTextBlocks[nTextBlockCount].PositionOffsets = new int[2];
        nTextBlockCount++;
      }
      return oSearchableTextBlocks;
    }

    /// <summary>
    /// Replaces part of the searchable text, specified by position and length of a text range.
    /// </summary>
    /// <param name="nPosition">The position is encoded in five parts.
    /// The most significant part consists of 20 bits, it determines the one and only special field.
    /// The next significant part consists of 6 bits, it gives the index of the TextBlock.
    /// The lowest significant part is the offset within the TextBlock.</param>
    /// <param name="nLength">Length of the range.</param>
    /// <param name="stReplacement">New text, that will replace the text in the range.</param>
    public void Replace(long nPosition, int nLength, string stReplacement)
    {
      long id;
      short offset;
      PELTELOR.ElreVia.Utilities.PositionHelper.SplitPosition(nPosition, out id, out offset);
      const int bitsOfId = 6;
      // The low 6 bits of the id give the line index; for example, an id of 0x43 gives line 3.
      int nRow = (int)(id & ((1 << bitsOfId) - 1));
      string[] stLines = _stSnippet.Split('\n');
      string stLine = stLines[nRow];
      // The offset and length must lie inside the line, or Remove and Insert throw.
      stLine = stLine.Remove((int)offset, nLength);
      stLine = stLine.Insert((int)offset, stReplacement);
      StringBuilder stWorkingCopy = new StringBuilder();
      for (int nLineIndex = 0; nLineIndex < stLines.Length; nLineIndex++)
      {
        if (nLineIndex == nRow)
          stWorkingCopy.Append(stLine);
        else
          stWorkingCopy.Append(stLines[nLineIndex]);
        // A '\n' is appended after every line, including the last, so each Replace adds one
        // trailing newline to the snippet.
        stWorkingCopy.Append("\n");
      }
      _stSnippet = stWorkingCopy.ToString();
    }
    #endregion
    #region IIntegratedVisuInputAction Member
    /// <summary>
    /// Initialize.
    /// </summary>
    /// <param name="visualElem">The visual element.</param>
    /// <param name="variablePreprocessor">The variable preprocessor.</param>
    /// <param name="guidApplication">Id of application this action belongs to.</param>
    public void Initialize(IVisualElem visualElem, VisuGenerated.IVariablePreprocessor variablePreprocessor, Guid guidApplication)
    {
      // Parsing continues after the first error so that every statement is visited. The message
      // then holds the last error met, and _inputVariables keeps its previous value.
      bool bFinalResult = true;
      
      List<VisuGenerated.IInputVariable> inputVariableList = new List<VisuGenerated.IInputVariable>();

      LanguageModel.IScanner oScanner = APEnvironment.LanguageModelMgr.CreateScanner(_stSnippet, false, false, false, false);
      LanguageModel.IParser oParser = APEnvironment.LanguageModelMgr.CreateParser(oScanner);

      // The message and the feature flag are reset on every run, because Available reads them to
      // report the current state.
      _stMessage = string.Empty;
      _bNotSupportedTargetVisuFeature = false;
      _guidApplication = guidApplication;

      if (oParser != null)
      {
        LanguageModel.ISequenceStatement rootsentence = oParser.ParseStatement();

        //check Root of IST with assignmentstatement
        foreach (LanguageModel.IStatement sentence in rootsentence.Statements)
        {
          if (sentence is LanguageModel.IExpressionStatement)
          {
            LanguageModel.IExpression expression = ((LanguageModel.IExpressionStatement)sentence).Expr;

            if (expression is LanguageModel.IAssignmentExpression)
            {
              LanguageModel.IExpression LValue = ((LanguageModel.IAssignmentExpression)expression).LValue;
              LanguageModel.IExpression RValue = ((LanguageModel.IAssignmentExpression)expression).RValue;

              if ((RValue != null) && (LValue != null))
              {
                // Each assignment adds exactly two entries, the L-value and then the R-value.
                // FinalCheckHasErrors and Execute rely on this pairing by reading variables[i + 1]
                // and skipping one.
                inputVariableList.Add(new InputVariable(LValue.ToString(), InputVariableType.AnyType, variablePreprocessor
                , LValue, VisuGenerated.InputVariableFlags.UpdateOnlineValueAtExecution));
                inputVariableList.Add(new InputVariable(RValue.ToString(), InputVariableType.AnyType, variablePreprocessor
                  , RValue, VisuGenerated.InputVariableFlags.None));
              }
              else
              {
                _stMessage = Strings.NoValidAssignmentStatement_Error;
                bFinalResult = false;
              }
            }
            else if (expression is LanguageModel.ICallExpression)
            {
              LanguageModel.ICallExpression oCallexpression = (LanguageModel.ICallExpression)expression;
              string stExpression = expression.ToString();

              // Check for special STSnippet functions
              if (InputSTUtilityFunctions.IsInputSTFunction(oCallexpression))
              {
                // The variables of one helper call are added one after another. The first carries
                // the call expression as its Tag, so later passes can find the start of the call
                // and let the helper advance past its arguments.
                InputVariable oInputVariable = null;
                LanguageModel.IAssignmentExpression[] assigns = oCallexpression.InputAssigns;
                // setting frst variable for function call
                int nAssignment = 0;
                foreach (LanguageModel.IAssignmentExpression iass in assigns)
                {
                  if (iass.RValue != null)
                  {
                    VisuGenerated.IInputVariableType oInputType = InputVariableType.AnyType;
                    if (iass.RValue.Type != null)
                      oInputType = new InputVariableType(iass.RValue.Type);
                    
                    // A password-flag argument becomes a plain "flags" variable. Its text does not
                    // contain "flags AND", so the else branch below replaces it with a variable
                    // named after the full expression text.
                    if (iass.RValue.ToString().Equals("(flags = VisuElems.Visu_InputFlags.Password)"))
                      oInputVariable = new InputVariable("flags", oInputType, variablePreprocessor);

                    // check for flags
                    if (iass.RValue.ToString().Contains("flags AND VisuElems.Visu_InputFlags"))
                      oInputVariable = new InputVariable("flags", oInputType, variablePreprocessor);
                    else
                    {
                      if (iass.RValue.IsLiteral)
                      {
                        // Literal arguments become variables holding the literal value with a
                        // standard-length string type, so a string literal is not limited by the
                        // default string length.
                        string stStringLiteral = InputSTUtilityFunctions.GetStringLiteralValue(iass.RValue);

                        //#37235: Allow initializing strings with more than 32 characters
                        oInputVariable = new InputVariable(stStringLiteral, InputVariableType.StdLengthStringType,
                            variablePreprocessor);
                      }
                      else
                        oInputVariable = new InputVariable(iass.RValue.ToString(), oInputType, variablePreprocessor);
                    }

                    // Only the first argument gets the Tag; the remaining arguments of the same
                    // call are reached through it.
                    if (nAssignment == 0)
                      oInputVariable.Tag = oCallexpression;

                    inputVariableList.Add(oInputVariable);
                    nAssignment++;
                  }
                }
              }
              else
              {
                // Calls to functions other than the helpers, and statements other than
                // expressions, are reported as unsupported target-visualization features rather
                // than plain errors.
                bFinalResult = false;
                _stMessage = Strings.NoAssignmentStatement_Error;
                _bNotSupportedTargetVisuFeature = true;
              }

            }
            else
            {
              bFinalResult = false;
              _stMessage = Strings.NoAssignmentStatement_Error;
              _bNotSupportedTargetVisuFeature = true;
            }
          }
          else
          {
            bFinalResult = false;
            _stMessage = Strings.NoAssignmentStatement_Error;
            _bNotSupportedTargetVisuFeature = true;
          }
        }
      }

      if (!bFinalResult)
      {
        // The resource message takes the action name as its {0} argument.
        _stMessage = string.Format(_stMessage, LocalizedName);
      }
      else
      {
        _inputVariables = new VisuGenerated.IInputVariable[inputVariableList.Count];
        inputVariableList.CopyTo(_inputVariables);
      }
    }
    /// <summary>
    /// GetAvailable.
    /// </summary>
    public VisuGenerated.IIntegratedVisuInputActionAvailability Available
    {
      get
      {
        // The state is only current after Initialize has run. An empty message means the last
        // parse found no errors.
        if (string.IsNullOrEmpty(_stMessage))
          return VisuGenerated.IIntegratedVisuInputActionAvailability.Available;
        else
          return _bNotSupportedTargetVisuFeature
            ? VisuGenerated.IIntegratedVisuInputActionAvailability.NotSupportedTargetVisuFeature
            : VisuGenerated.IIntegratedVisuInputActionAvailability.Unavailable;
      }
    }
    /// <summary>
    /// Gets message.
    /// </summary>
    public string Message
    {
      get
      {
        return _stMessage;
      }
    }
    /// <summary>
    /// GetVariables.
    /// </summary>
    /// <param name="visualElem">The visual element.</param>
    /// <param name="variablePreprocessor">The variable preprocessor.</param>
    /// <param name="guidApplication">Id of application this action belongs to.</param>
    /// <returns>Input variables.</returns>
    public VisuGenerated.IInputVariable[] GetVariables(IVisualElem visualElem, VisuGenerated.IVariablePreprocessor variablePreprocessor, Guid guidApplication)
    {
      // Variables are rebuilt from the current snippet text on every call, so edits made since the
      // last call are picked up.
      this.Initialize(visualElem, variablePreprocessor, guidApplication);
      return _inputVariables;
    }

    /// <summary>
    /// Searchs in ICompileContext for _ICompiledType using the variablename 
    /// manages exceptions for structured/arryoftype variables
    /// </summary>
    /// <param name="variable"></param>
    /// <returns></returns>
    private LanguageModel.ICompiledType FindVariableType(VisuGenerated.IInputVariable variable)
    {
      // When a concrete type is required, it is used directly; only AnyType variables need their
      // type taken from the online reference or expression.
      if (variable.RequiredType.AllowedTypeClass != LanguageModel.TypeClass.AnyType)
        return variable.RequiredType.Type;

      LanguageModel.ICompiledType IType = null;
      if (variable.OnlineVarRef != null)
      {
        Core.Online.IOnlineVarRef vr = variable.OnlineVarRef as Core.Online.IOnlineVarRef;
        if (vr != null)
        {
          if (vr.Expression != null)
            IType = vr.Expression.Type;
        }
      }
      else if (variable.OnlineExpression != null)
      {
        // This branch assumes Expression is set whenever OnlineExpression is set.
        IType = variable.OnlineExpression.Expression.Type;
      }
      return IType;       
    }

    /// <summary>
    /// Do final check on provided variables.
    /// </summary>
    /// <param name="variables">Input variables.</param>
    /// <param name="variablePreprocessor">The variable preprocessor.</param>
    /// <returns>returns true if any errors occurred (which will stop the current Execute operation).</returns>
    public bool FinalCheckHasErrors(VisuGenerated.IInputVariable[] variables, VisuGenerated.IVariablePreprocessor variablePreprocessor)
    {
      bool bFinalResult = false;

      try
      {
        if (variables != null)
        {
          for (int i = 0; i < variables.Length; i++)
          {
            // Special Handling for Visu Snippet functions
            object oTag = variables[i].Tag;
            if (oTag != null && oTag is LanguageModel.ICallExpression
              && InputSTUtilityFunctions.IsInputSTFunction((LanguageModel.ICallExpression)oTag))
            {
              LanguageModel.ICallExpression oCallExpression = (LanguageModel.ICallExpression)oTag;
              // CheckFunctionCall receives i by reference so it can step i past the arguments of
              // the call; the loop increment then moves on to the next statement.
              if (!InputSTUtilityFunctions.CheckFunctionCall(oCallExpression, variables, ref i))
              {
                _stMessage = Strings.FunctionCallParameter_Error;
                _stMessage = string.Format(_stMessage, LocalizedName);
                bFinalResult = true;
              }
            }
            else
            {
              // for two given variables being assignment
              // checks for type compatibility of L/R-Value
              if (variables[i].RequiredType.AllowedTypeClass == LanguageModel.TypeClass.AnyType ||
                  variables[i + 1].RequiredType.AllowedTypeClass == LanguageModel.TypeClass.AnyType)
              {
                LanguageModel.ICompiledType typeLValue = FindVariableType(variables[i]);
                LanguageModel.ICompiledType typeRValue = FindVariableType(variables[i + 1]);

                // An unresolved type on either side counts as an error, just like an incompatible
                // type.
                if (typeLValue == null || typeRValue == null || AreTypesIncompatible(typeLValue, typeRValue))
                {
                  _stMessage = Strings.IncompatibleAssignmentTypes_Error;
                  _stMessage = string.Format(_stMessage, LocalizedName);
                  bFinalResult = true;
                }
              }

              // Skips the R-value of the pair just checked.
              i++;
            }
          }
        }
      }
      catch (Exception)
      {
        _stMessage = Strings.TypeEvaluationError;
        _stMessage = string.Format(_stMessage, LocalizedName);
        bFinalResult = true;
      }

      return bFinalResult;
    }

    /// <summary>
    /// Checks if two types are incompatible
    /// </summary>
    /// <param name="typeLValue">Type of L-value</param>
    /// <param name="typeRValue">Type of R-value</param>
    /// <returns>true - if types are incompatible, false - otherwise</returns>
    private bool AreTypesIncompatible(LanguageModel.ICompiledType typeLValue, LanguageModel.ICompiledType typeRValue)
    {
      System.Diagnostics.Debug.Assert(typeLValue != null, "typeLValue != null");
      System.Diagnostics.Debug.Assert(typeRValue != null, "typeRValue != null");

      // Without a compile context or a scope, the types count as incompatible, so the assignment
      // is rejected.
      LanguageModel.ICompileContext compileContext = APEnvironment.LanguageModelMgr.GetCompileContext(_guidApplication);
      LanguageModel.IScope2 scopeGlobal = (compileContext != null) ?
        compileContext.CreateGlobalIScope() as LanguageModel.IScope2
        : null;
      // Compatibility is asked of the R-value type against the L-value type, meaning the source
      // must be assignable to the target.
      if (scopeGlobal != null
        && typeRValue is LanguageModel.ICompiledType2
        && ((LanguageModel.ICompiledType2)typeRValue).IsCompatible(typeLValue, scopeGlobal))
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Execute input action with the given console input.
    /// </summary>
    /// <param name="arguments">Execute arguments.</param>
    /// <param name="variables">Input variables.</param>
    /// <param name="variablePreprocessor">The variable preprocessor.</param>
    /// <param name="onlineManager">The online manager.</param>
    public void Execute(VisuGenerated.IIntegratedVisuInputActionExecuteArguments arguments, VisuGenerated.IInputVariable[] variables, VisuGenerated.IVariablePreprocessor variablePreprocessor, VisuGenerated.IIntegratedVisuOnlineManager onlineManager)
    {
      try
      {
        if (variables != null)
        {
          for (int i = 0; i < variables.Length; i++)
          {
            // Special Handling for Visu Snippet functions
            object oTag = variables[i].Tag;
            if (oTag != null && oTag is LanguageModel.ICallExpression
              && InputSTUtilityFunctions.IsInputSTFunction((LanguageModel.ICallExpression)oTag))
            {
              LanguageModel.ICallExpression oCallExpression = (LanguageModel.ICallExpression)oTag;
              // has to be treated differently, since for inputsnippet operation maximumInputValue has to be given explcitly
              InputSTUtilityFunctions.DoFunctionCall(arguments, oCallExpression, variables, ref i);
            }
            else
            {
              Core.Online.IOnlineVarRef vr = variables[i].OnlineVarRef as Core.Online.IOnlineVarRef;
              // The source value is taken from the online reference first, then from the online
              // expression. If neither is set, PreparedValue keeps whatever it held before.
              if (variables[i + 1].OnlineVarRef != null)
                vr.PreparedValue = variables[i + 1].OnlineVarRef.Value;
              else if (variables[i + 1].OnlineExpression != null)
                vr.PreparedValue = variables[i + 1].OnlineExpression.Value;

              // Local visualization variables are written in the generated instance's global
              // context; all others go to the PLC through the online manager.
              if (vr as VisuGenerated.ILocalVisualizationVarRef != null)
                ((VisuGenerated.ILocalVisualizationVarRef)vr).Variable.WriteValue(vr.PreparedValue, arguments.GeneratedVisualizationInstance.GlobalContext);
              else
                onlineManager.WriteVariable(vr);

              i++;
            }
          }
        }
      }
      catch (Exception)
      {
      }
    }
    #endregion

    #region IInputAction2 Member
    /// <summary>
    /// Loads the action
    /// </summary>
    /// <param name="control">STSnippetInputActionControl</param>
    /// <param name="nProjectHandle">The project handle.</param>
    /// <param name="gdOwningObject">Owning object guid.</param>
    /// <param name="elem">A IVisualElem</param>
    public void Load(Control control, int nProjectHandle, Guid gdOwningObject, IVisualElem elem)
    {
      Load(control, elem);
      STSnippetInputActionControl ctrl = (STSnippetInputActionControl)control;
      // This overrides the primary-project context set by the other Load with the given handle and
      // owning object.
      ctrl.SetObject(nProjectHandle, gdOwningObject);
    }

    /// <summary>
    /// Gets whether this instance requires an element instance for execution.
    /// </summary>
    public bool RequiresElementInstance
    {
      get
      {
        return false;
      }
    }
    #endregion
    #region IInputAction3 Member

    /// <summary>
    /// Gets the localized name.
    /// </summary>
    public string LocalizedName
    {
      get
      {
        return Strings.STSnippetInput_Name;
      }
    }

    /// <summary>
    /// Append configuration XML snippet to generate JavaScript web visualization code.
    /// </summary>
    /// <param name="visualElem">Visual element.</param>
    /// <param name="xmlGenerator">XML generator.</param>
    /// <param name="xmlwriter">XML writer.</param>
    /// <returns>Collection of IEC variables used in ST code.</returns>
    public ICollection<string> AppendConfigurationXmlSnippet(IVisualElem visualElem, IWebVisualizationXmlGenerator xmlGenerator
      , System.Xml.XmlTextWriter xmlwriter)
    {
      List<string> oUsedVariables = new List<string>();

      LanguageModel.IScanner oScanner = APEnvironment.LanguageModelMgr.CreateScanner(_stSnippet, false, false, false, false);
      LanguageModel.IParser oParser = APEnvironment.LanguageModelMgr.CreateParser(oScanner);
      if (oParser != null)
      {
        // The Snippet element is opened only if a parser exists, so the XML structure stays
        // balanced on both paths.
        xmlwriter.WriteStartElement("Snippet");
        LanguageModel.ISequenceStatement oInputRoot = oParser.ParseStatement();
        foreach (LanguageModel.IStatement sentence in oInputRoot.Statements)
        {
          if (sentence is LanguageModel.IExpressionStatement)
          {
            LanguageModel.IExpression expression = ((LanguageModel.IExpressionStatement)sentence).Expr;

            if (expression is LanguageModel.IAssignmentExpression)
            {
              LanguageModel.IExpression LValue = ((LanguageModel.IAssignmentExpression)expression).LValue;
              LanguageModel.IExpression RValue = ((LanguageModel.IAssignmentExpression)expression).RValue;

              if ((RValue != null) && (LValue != null))
              {
                string stLValue = LValue.ToString();
                string stRValue = RValue.ToString();

                //complex variables like vDynStringArr[1] are added in the variable trace list with 
                //their instance viz. vDynStringArr … but the value in RVList should be the indexed variable only.  
                //Complex variable trace points to be created in xml with variabletrace viz. vDynStringArr[0] , vDynStringArr[1],vDynStringArr[3] …
                IWebVisualizationXmlGenerator2 oXmlGenerator2 = xmlGenerator as IWebVisualizationXmlGenerator2;
                if (oXmlGenerator2 != null)
                {
                  // For indexed targets such as an array element, the generator registers the base
                  // variable for tracing and returns the name to emit.
                  stLValue = oXmlGenerator2.AddNormalizedComplexVariable(stLValue);
                }

                xmlwriter.WriteStartElement("IAssignmentExpression");
                xmlwriter.WriteAttributeString("LValue", stLValue);

                AppendRValueRpn(xmlGenerator, xmlwriter, stRValue);

                xmlwriter.WriteEndElement();

                oUsedVariables.Add(stLValue);
                // The R-value text is added as written, even when it is a whole expression rather
                // than a single variable name.
                oUsedVariables.Add(stRValue);
              }
            }
            else if (expression is LanguageModel.ICallExpression)
            {
              LanguageModel.ICallExpression oCallexpression = (LanguageModel.ICallExpression)expression;
              string stExpression = expression.ToString();

              // Check for special STSnippet functions
              if (InputSTUtilityFunctions.IsInputSTFunction(oCallexpression))
              {
                xmlwriter.WriteStartElement("ICallExpression");
                xmlwriter.WriteAttributeString("Callee", oCallexpression.Callee.ToString());

                LanguageModel.IAssignmentExpression[] assigns = oCallexpression.InputAssigns;
                xmlwriter.WriteStartElement("InputAssigns");
                // The typifier is created with -1 and cannot be null-checked, because the cast
                // throws on a wrong type.
                LanguageModel.IExpressionTypifier2 oTypifier = (LanguageModel.IExpressionTypifier2)APEnvironment.LanguageModelMgr.CreateTypifier(xmlGenerator.OnlineApplication, -1, false, false);
                foreach (LanguageModel.IAssignmentExpression iass in assigns)
                {
                  if (iass.RValue != null)
                  {
                    string stRValue = null;
                    // Typing is done first so that RValue.Type is set for the Type attribute
                    // below.
                    oTypifier.TypifyExpression(iass.RValue); //In case the type is set to null (could happen in tests from Bench for instance)

                    if (iass.RValue.IsLiteral)
                    {
                      // Literal values are not added to the list of used variables.
                      stRValue = InputSTUtilityFunctions.GetStringLiteralValue(iass.RValue);
                    }
                    else
                    {
                      stRValue = iass.RValue.ToString();

                      // The password-flag expression is emitted as the "flags" variable, matching
                      // how Initialize names it.
                      if (stRValue.Equals("(flags = VisuElems.Visu_InputFlags.Password)"))
                      {
                        stRValue = "flags";
                      }

                      oUsedVariables.Add(stRValue);

                    }
                    xmlwriter.WriteStartElement("InputAssign");
                    if (iass.RValue.Type != null)
                    {
                      string stType = null;
                      stType = xmlGenerator.GetJavaTypeForIECType(iass.RValue.Type.ToString(), xmlGenerator.OnlineApplication);
                      if (stType != null)
                      {
                        xmlwriter.WriteAttributeString("Type", stType);
                      }
                    }

                    AppendRValueRpn(xmlGenerator, xmlwriter, stRValue);
                    xmlwriter.WriteEndElement();
                  }
                }
                xmlwriter.WriteEndElement(); // InputAssigns
                xmlwriter.WriteEndElement(); // ICallExpression
              }
            }
          }
        }
        xmlwriter.WriteEndElement(); // Snippet
      }
      return oUsedVariables;
    }
    #endregion
    #region IInputActionSupportsRefactoring Member
    /// <summary>
    /// Determines whether the specified renameOperation is valid or not.
    /// </summary>
    /// <param name="renameOperation">Rename parameters</param>
    /// <param name="node">Cross reference node</param>
    /// <returns>true, if the snippet contains the renamed variable</returns>
    public bool Rename(Refactoring.IRefactoringRenameOperation renameOperation, PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode node)
    {
      bool replaced;
      // The replaced flag reports whether the snippet contained the renamed item; the snippet is
      // reassigned either way.
      _stSnippet = Utilities.Replace(_stSnippet, renameOperation, node, out replaced);
      return replaced;
    }
    #endregion
    #region IInputAction4 Member
    /// <summary>
    /// Called after this InputAction has been successfully renamed.
    /// </summary>
    /// <param name="refactoringHelper3">Refactoring helper.</param>
    /// <param name="refactoringEvent">Refactoring event that caused the chain of calls leading to this method.</param>
    /// <param name="crossReferences">Global cross reference list.</param>
    /// <param name="objectGuid">Owning object's guid.</param>
    /// <param name="node">Cross reference node.</param>
    /// <returns>true, if the owner shall inform the receivers about the modification.</returns>
    public bool Refactor(Refactoring.IRefactoringHelper3 refactoringHelper3
                    , Refactoring.RefactoringExecutionPerformerEventArgs refactoringEvent
                    , Refactoring.ICrossRefCollection crossReferences
                    , Guid objectGuid, PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode node)
    {
      // An empty snippet has nothing to refactor, so no change is reported.
      if (!string.IsNullOrEmpty(_stSnippet))
      {
        return refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, node.Position, ref _stSnippet);
      }
      return false;
    }
    #endregion
    /// <summary>
    /// Append xml code for visu web
    /// </summary>
    /// <param name="xmlGenerator">xml generator</param>
    /// <param name="xmlwriter">xml writer</param>
    /// <param name="stExpression">expression</param>
    private void AppendRValueRpn(IWebVisualizationXmlGenerator xmlGenerator, XmlTextWriter xmlwriter, string stExpression )
    {
      xmlwriter.WriteStartElement("RValue");
      
      ICollection<IXmlSnippet> xmlSnippets = xmlGenerator.GetRPN(stExpression);
      
      foreach (IXmlSnippet xmlSnippet in xmlSnippets)
      {
        xmlSnippet.AppendXmlSnippet(xmlwriter);
      }

      xmlwriter.WriteEndElement();
    
    }
    #region Snippet Members
    /// <summary>
    /// Gets the combine hook ST-snippets.
    /// </summary>
    public IEnumerable<IInputCodeSnippet> STSnippets
    {
      get
      {
        // An empty snippet produces no code snippet at all rather than an empty one.
        if(!string.IsNullOrEmpty(_stSnippet))
          return new IInputCodeSnippet[] { new InputCodeSnippet(_stSnippet, (int)SnippetTag.STSnippet, true)};
        else
          return new IInputCodeSnippet[0];
      }
    }

    /// <summary>
    /// Sets the value of the snippet for the given tag.
    /// </summary>
    /// <param name="stSnippet">The snippet content.</param>
    /// <param name="btTag">The tag of the snippet.</param>
    /// <returns>True on success.</returns>
    public bool SetSnippetValue(string stSnippet, byte btTag)
    {
      if (stSnippet == null)
        throw new ArgumentNullException("stSnippet");

      // Tags other than STSnippet are refused and leave the snippet unchanged.
      if(btTag == (int)SnippetTag.STSnippet)
      {
        _stSnippet = stSnippet;
        return true;
      }
      return false;
    }
    #endregion
  }
}
