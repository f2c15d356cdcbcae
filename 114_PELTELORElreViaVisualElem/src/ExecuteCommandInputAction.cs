/*
 * Holds an ordered list of execute command items, each a command name with two parameter strings,
 * and serves it to the editor, search, code generation and runtime. Save and Load move the list
 * between this action and its editor control. Find/replace, snippets, renaming and refactoring
 * address a single parameter by a position that combines the item index with a slot number. For
 * integrated visualizations, GetVariables builds input variables in item order and Execute reads
 * them back with one running index, so the two switches must add and consume the same count per
 * command. Recipe commands are dispatched through the engine's command manager with a dotted
 * recipe path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.UI;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Compression;
using System.Diagnostics;
using System.Xml;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.LanguageModelUtilities;


namespace PELTELOR.ElreVia.VisualElem
{
  [TypeGuidAttribute("{EBDD563B-12AC-4fdd-BB3F-2346A2C4B5F8}")]
  [StorageVersionAttribute("3.3.0.0")]
  //-------------------------------------------------------

  /// <summary>
  /// Provides code generation and runtime execution for execute commands
  /// </summary>
  public partial class ExecuteCommandInputAction: GenericObject2, IValidatableInputAction, IInputActionHasDeclaration, 
    IInputActionHasDeclaration2, IFindReplace,    
    VisuGenerated.IIntegratedVisuInputAction,
    IInputAction2, IInputActionHasDeclaration3,
    IInputAction3,
    IInputActionReferencesVisualizations,
    IInputAction4, IInputActionSupportsRefactoring, IInputActionSupportsConsistencyCheck,
    IInputActionSupportsGenericRefactoring
  {
    #region std. members

    /// <summary>
    /// The list every member works on. ToString and AppendConfigurationXmlSnippet treat null as
    /// empty; the other members dereference it directly, so it must be set by Save or
    /// deserialization before they run.
    /// </summary>
    [DefaultSerializationAttribute("ExecuteCommand")]
    [StorageVersionAttribute("3.3.0.0")]
    [DefaultDuplicationAttribute(DuplicationMethod.Member)]
    private ExecuteCommandList _executeCommandList = null;

    /// <summary>
    /// Command guids handed to the engine's command manager. ExecuteOnlineRecipeCommand holds the
    /// mapping from each recipe command name to one of these guids.
    /// </summary>
    public static readonly Guid AddRecipeCommand = new Guid("{237B4C62-B131-4961-B2DC-5574CD16584D}"); // CreateRecipe
    public static readonly Guid RemoveRecipesCommand = new Guid("{0BE2AEE7-875A-47B9-858F-62611D759911}"); // DeleteRecipe
    public static readonly Guid LoadWriteRecipeFileCommand = new Guid("{8DAEE6AC-3DFF-452d-9601-C8F369702979}"); // LoadRecipeFrom
    public static readonly Guid ReadRecipeCommand = new Guid("{BFE30CA3-69E4-4181-809E-B2B584628B51}"); // ReadRecipe
    public static readonly Guid ReadSaveRecipeFileCommand = new Guid("{370D5925-EB68-4491-9822-74C6FC685BE4}"); // SaveRecipeAs
    public static readonly Guid WriteRecipeCommand = new Guid("{2C0EA133-3BF5-459c-A209-B227EA2D0675}"); // WriteRecipe

    /// <summary>
    /// Return commands that comply with Vizu 3.2 and higher
    /// </summary>
    static Hashtable s_htAvailable = null;
    /// <summary>
    /// Fills the table that Available checks. Only the keys matter; every value is null. The table
    /// ignores case, while the switches in GetVariables and Execute compare command names exactly.
    /// </summary>
    static ExecuteCommandInputAction()
    {
      s_htAvailable = null;
      s_htAvailable = new CaseInsensitiveHashtable();
      s_htAvailable.Add("ExecuteClientProgram", null);
      s_htAvailable.Add("Print", null);
      s_htAvailable.Add("CreateRecipe", null);
      s_htAvailable.Add("DeleteRecipe", null);
      s_htAvailable.Add("ReadRecipe", null);
      s_htAvailable.Add("WriteRecipe", null);
      s_htAvailable.Add("LoadRecipeFrom", null);
      s_htAvailable.Add("SaveRecipeAs", null);

    }

    /// <summary>
    /// Shows only the first command; an unset or empty list gives an empty string.
    /// </summary>
    public override string ToString()
    {
      if (_executeCommandList != null && _executeCommandList.Count > 0)
        return _executeCommandList[0].ToString();
      else
        return String.Empty;
    }

    /// <summary>
    /// Returns the field itself, so callers such as the diff nodes edit this action's items in
    /// place.
    /// </summary>
    internal ExecuteCommandList CommandList
    {
      get { return _executeCommandList; }
    }

    #endregion

    //------------------------
    #region IValidatableInputAction Members

    public bool Validate(Control control, ref string stMessage, ref Control failedControl)
    {
      // Accepts any editor state; nothing in the control is checked.
      return true;
    }

    #endregion
    #region IInputAction Members

    public void Save(Control control)
    {
      // Only the editor control built for this action can supply a list; any other control is
      // rejected before the list is replaced.
      if (control == null) throw new ArgumentNullException("control");
      if (!(control is ExecuteCommandInputActionControl)) throw new ArgumentException("control");

      ExecuteCommandInputActionControl ctrl = (ExecuteCommandInputActionControl)control;
      // From here on the action holds whatever list object the control returns.
      _executeCommandList = ctrl.ExecuteCommandList;
    }


    public void Load(Control control, IVisualElem elem)
    {
      // Fills in the primary project's handle and the element's owning object guid, then forwards
      // to the four-argument Load.
      Load(control, ((IEngine)APEnvironment.Engine).Projects.PrimaryProject.Handle, elem.OwningObjectGuid, elem);
    }
    public string GenerateSTCode(IInputCodeGenerationData data)
    {
      // The "as" cast passes null when data does not implement the second interface, and the
      // per-item generators receive that null.
      return GenerateCodeHelp(data.BasePosition, data as IInputCodeGenerationData2);

    }
    #endregion

    #region IFindReplace Members

    /// <summary>
    /// Emits three blocks per item in the order Command, Parameter1, Parameter2, so the second
    /// position id of a block is 3 * item index + slot. For example, Parameter2 of item 1 gets id
    /// 5. Replace decodes the same scheme.
    /// </summary>
    public SearchableTextBlock[] GetSearchableTextBlocks()
    {
      SearchableTextBlock[] searchableTextBlocks = new SearchableTextBlock[_executeCommandList.Count * 3];
      int localIndex = 0;
      for (int i = 0; i < _executeCommandList.Count; ++i)
      {
        ExecuteCommandItem item = _executeCommandList[i];

        searchableTextBlocks[localIndex] = new SearchableTextBlock();
        // An empty text becomes a single space, so every item still yields exactly three blocks
        // and the ids stay aligned.
        searchableTextBlocks[localIndex].Text = item.Command.Length > 0 ? item.Command : " ";
        searchableTextBlocks[localIndex].PositionIds = new long[] { -1, localIndex };
        searchableTextBlocks[localIndex].PositionOffsets = new int[2];
        localIndex++;

        searchableTextBlocks[localIndex] = new SearchableTextBlock();
        searchableTextBlocks[localIndex].Text = item.Parameter1.Length > 0 ? item.Parameter1 : " ";
        searchableTextBlocks[localIndex].PositionIds = new long[] { -1, localIndex };
        searchableTextBlocks[localIndex].PositionOffsets = new int[2];
        localIndex++;

        searchableTextBlocks[localIndex] = new SearchableTextBlock();
        searchableTextBlocks[localIndex].Text = item.Parameter2.Length > 0 ? item.Parameter2 : " ";
        searchableTextBlocks[localIndex].PositionIds = new long[] { -1, localIndex };
        searchableTextBlocks[localIndex].PositionOffsets = new int[2];
        localIndex++;
      }
      return searchableTextBlocks;
    }

    /// <summary>
    /// Reverses the numbering of GetSearchableTextBlocks. The primary part of the position holds
    /// the flat block id, and the secondary part holds the character offset inside that text.
    /// </summary>
    public void Replace(long nPosition, int nLength, string stReplacement)
    {
      long lPosition;
      short nSecondaryPosition;
      PositionHelper.SplitPosition(nPosition, out lPosition, out nSecondaryPosition);

      // Only the low six bits are kept, so only flat ids 0 to 63 can be told apart. For example,
      // id 5 gives item 5 / 3 = 1 and slot 5 % 3 = 2, which is Parameter2.
      int pos = (int)(lPosition & 0x3F);
      int secPos = pos / 3;
      if (secPos > _executeCommandList.Count)
        return;

      ExecuteCommandItem currentItem = _executeCommandList[secPos];
      string toReplace = String.Empty;
      switch (pos % 3)
      {
        case 0:
          toReplace = currentItem.Command;
          break;
        case 1:
          toReplace = currentItem.Parameter1;
          break;
        case 2:
          toReplace = currentItem.Parameter2;
          break;
      }

      // Removes the matched range and inserts the replacement at the same offset. string.Remove
      // throws if the offset plus the length runs past the end of the text.
      toReplace = toReplace.Remove(nSecondaryPosition, nLength);
      toReplace = toReplace.Insert(nSecondaryPosition, stReplacement);

      switch (pos % 3)
      {
        case 0:
          currentItem.Command = toReplace;
          break;
        case 1:
          currentItem.Parameter1 = toReplace;
          break;
        case 2:
          currentItem.Parameter2 = toReplace;
          break;
      }
    }
    #endregion
    //--------------------------

    #region IInputActionHasDeclaration Members

    public string GenerateDeclarationSnippet(IVisualElem elem)
    {
      string decl = String.Empty;
      // Concatenates each item's declaration text, passing the item's index to it.
      for (int i = 0; i < _executeCommandList.Count; ++i)
        decl += _executeCommandList[i].GenerateDeclarationSnippet(i);
      return decl;
    }

    #endregion
    #region IInputActionHasDeclaration2 Members

    public IVariableToDeclare[] GetVariablesToDeclare(IVisualElem elem)
    {
      List<IVariableToDeclare> variablesToDeclare = new List<IVariableToDeclare>();
      // Collects each item's variables, passing the item's index, in list order.
      for (int i = 0; i < _executeCommandList.Count; ++i)
        variablesToDeclare.AddRange(_executeCommandList[i].GenerateDeclarationSnippet2(i));
      return variablesToDeclare.ToArray();
    }
    #endregion

    #region private help functions
    private string GenerateCodeHelp(long lBasePos, IInputCodeGenerationData2 data)
    {
      string generatedCode = String.Empty;
      // Concatenates the code of every item, each generated with its own index and the shared base
      // position.
      for (int i = 0; i < _executeCommandList.Count; ++i)
        generatedCode += _executeCommandList[i].GenerateSTCode(i, lBasePos, data);
      return generatedCode;
    }

    private bool ContainsLoadSaveRecipeAction()
    {
      for (int i = 0; i < _executeCommandList.Count; i++)
      {
        string command = _executeCommandList[i].Command;
        // Exact, case-sensitive comparison; ReferencedVisuNames depends on this result.
        if (command == "LoadRecipeFrom" || command == "SaveRecipeAs")
          return true;
      }
      return false;
    }
    #endregion

    #region IIntegratedVisuInputAction Members

    public void Initialize(IVisualElem visualElem, PELTELOR.ElreVia.VisuGenerated.IVariablePreprocessor variablePreprocessor, Guid guidApplication)
    {
    }

    public PELTELOR.ElreVia.VisuGenerated.IIntegratedVisuInputActionAvailability Available
    {
      get
      {
        // Starts as available, so an empty list is available. The loop stops at the first command
        // missing from s_htAvailable. For example, commands Print, Foo, ReadRecipe end at Foo and
        // return NotAvailable.
        PELTELOR.ElreVia.VisuGenerated.IIntegratedVisuInputActionAvailability availability = PELTELOR.ElreVia.VisuGenerated.IIntegratedVisuInputActionAvailability.Available;
        int count = _executeCommandList.Count;
        for (int i = 0; i < count && availability == PELTELOR.ElreVia.VisuGenerated.IIntegratedVisuInputActionAvailability.Available; i++)
        {
          if (s_htAvailable.ContainsKey(_executeCommandList[i].Command))
          { // this command is supported
            availability = PELTELOR.ElreVia.VisuGenerated.IIntegratedVisuInputActionAvailability.Available;
          }
          else
          {
            availability = PELTELOR.ElreVia.VisuGenerated.IIntegratedVisuInputActionAvailability.NotAvailable;
          }
        }
        return availability;
      }
    }

    public string Message
    {
      get { return String.Empty; }
    }

    public PELTELOR.ElreVia.VisuGenerated.IInputVariable[] GetVariables(IVisualElem visualElem,
      PELTELOR.ElreVia.VisuGenerated.IVariablePreprocessor variablePreprocessor, Guid guidApplication)
    {
      // The number of variables added per command must match what Execute reads for the same
      // command. The counts are two for ExecuteClientProgram and for each recipe command, and none
      // for Print or unknown names.
      List<VisuGenerated.IInputVariable> variables = new List<VisuGenerated.IInputVariable>();

      int count = _executeCommandList.Count;
      for (int i = 0; i < count; i++)
      {
        switch (_executeCommandList[i].Command)
        {
          case "ExecuteClientProgram":
            variables.Add(new InputVariable(_executeCommandList[i].Parameter1, InputVariableType.StdLengthStringType, variablePreprocessor));
            // An empty second parameter is replaced by the empty string literal, so this command
            // always contributes two variables.
            string execuableTestForEmptyString = "''";
            if (!String.IsNullOrEmpty(_executeCommandList[i].Parameter2))
            {
              execuableTestForEmptyString = _executeCommandList[i].Parameter2;
            }
            variables.Add(new InputVariable(execuableTestForEmptyString, InputVariableType.StdLengthStringType, variablePreprocessor));
            break;
          case "Print":
            break;
          case "CreateRecipe":
          case "DeleteRecipe":
          case "ReadRecipe":
          case "WriteRecipe":
          case "LoadRecipeFrom":
          case "SaveRecipeAs":
            variables.Add(new InputVariable(_executeCommandList[i].Parameter1, InputVariableType.StdLengthStringType, variablePreprocessor));
            variables.Add(new InputVariable(_executeCommandList[i].Parameter2, InputVariableType.StdLengthStringType, variablePreprocessor));
            break;
        }
      }

      // Copies the list into an array of exactly the collected length.
      VisuGenerated.IInputVariable[] inputVariables = new VisuGenerated.IInputVariable[variables.Count];
      variables.CopyTo(inputVariables);
      return inputVariables;
    }

    public bool FinalCheckHasErrors(PELTELOR.ElreVia.VisuGenerated.IInputVariable[] variables, 
      PELTELOR.ElreVia.VisuGenerated.IVariablePreprocessor variablePreprocessor)
    {
      return false;
    }

    private void RecipeCommandExecuted(object sender, PELTELOR.ElreVia.Core.CommandExecutedEventArgs e)
    {
      if (e.ExcecutionCancelled)
      {
      }
    }

    /// <summary>
    /// Runs the recipe manager's command for <paramref name="stCommand"/> (one of the recipe names
    /// that Available accepts) on the recipe with its parameter.
    /// </summary>
    private static void ExecuteOnlineRecipeCommand(string stCommand, string stRecipe, string stParam)
    {
      Guid gdCmd;
      switch (stCommand)
      {
        case "CreateRecipe": gdCmd = AddRecipeCommand; break;
        case "DeleteRecipe": gdCmd = RemoveRecipesCommand; break;
        case "ReadRecipe": gdCmd = ReadRecipeCommand; break;
        case "WriteRecipe": gdCmd = WriteRecipeCommand; break;
        case "LoadRecipeFrom": gdCmd = LoadWriteRecipeFileCommand; break;
        case "SaveRecipeAs": gdCmd = ReadSaveRecipeFileCommand; break;
        // Unknown names return without running any command.
        default: return;
      }
      // The command receives the full recipe path first and the parameter value second.
      APEnvironment.Engine.CommandManager.ExecuteCommand(gdCmd, new string[] { stRecipe, stParam });
    }

    public void Execute(VisuGenerated.IIntegratedVisuInputActionExecuteArguments arguments,
      PELTELOR.ElreVia.VisuGenerated.IInputVariable[] variables,
      PELTELOR.ElreVia.VisuGenerated.IVariablePreprocessor variablePreprocessor,
      PELTELOR.ElreVia.VisuGenerated.IIntegratedVisuOnlineManager onlineManager)
    {
      // varIndex walks the variables array in the same order GetVariables filled it. Print and
      // unknown commands advance it by nothing, and every other handled command advances it by
      // two.
      IGlobalContext globalContext = arguments.GeneratedVisualizationInstance.GlobalContext;
      PELTELOR.ElreVia.VisuGenerated.IInternCommandManagerBase internCommands = arguments.GeneratedVisualizationInstance.VisuManager.GetInternCommandManagerBase(globalContext);
      PELTELOR.ElreVia.VisuGenerated.IVisu_InternCommandParameters commmandParameters = null;
      short tag = 0;
      int varIndex = 0;
      int count = _executeCommandList.Count;
      for (int i = 0; i < count; i++)
      {
        switch (_executeCommandList[i].Command)
        {
          case "ExecuteClientProgram":
            // Each command gets its tag from the global context and a freshly created parameter
            // object, so no values carry over from an earlier command.
            tag = ((VisuGenerated.IVisuGlobalContextAccess)globalContext).GetVisuItcTagExecuteapplicationClientValue();
            commmandParameters = ((VisuGenerated.IVisuGeneratedAssemblyObjectFactory)arguments.ObjectFactory).CreateIVisu_InternCommandParameters(arguments.ClientData, globalContext);
            // Reads the current online values of the two variables as text, for the program name
            // and its second argument.
            string programName = variables[varIndex++].OnlineVarRef.Value.ToString();
            commmandParameters.Set_dwparam1(programName);
            string commandLNop = variables[varIndex++].OnlineVarRef.Value.ToString();
            commmandParameters.Set_dwparam2(commandLNop);

            internCommands.ExecuteByTag(tag, commmandParameters, globalContext);
            break;
          case "Print":
            tag = ((VisuGenerated.IVisuGlobalContextAccess)globalContext).GetVisuItcTagPrintcommandValue();
            commmandParameters = ((VisuGenerated.IVisuGeneratedAssemblyObjectFactory)arguments.ObjectFactory).CreateIVisu_InternCommandParameters(arguments.ClientData, globalContext);
            // Print passes a parameter object with nothing set in it.
            internCommands.ExecuteByTag(tag, commmandParameters, globalContext);
            break;
          case "CreateRecipe":
          case "DeleteRecipe":
          case "ReadRecipe":
          case "WriteRecipe":
          case "LoadRecipeFrom":
          case "SaveRecipeAs":
            // Reads the recipe name and the parameter from the next two variables.
            string recipe = variables[varIndex++].OnlineVarRef.Value.ToString();
            string param = variables[varIndex++].OnlineVarRef.Value.ToString();

            Guid oid = arguments.OnlineApplication;
            int projHandle = ((IEngine)APEnvironment.Engine).Projects.PrimaryProject.Handle;
            // Falls back to the name RecipeManager unless exactly one recipe manager object exists
            // under the online application. With zero or several such objects, the fallback is
            // used.
            string recipeMgr = "RecipeManager";
            List<IMetaObjectStub> objs = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(
              ((IEngine)APEnvironment.Engine).Projects.PrimaryProject.Handle, typeof(RecipeManObject.IRecipeManObject), oid);
            if (objs != null && 1 == objs.Count)
            {
              recipeMgr = objs[0].Name;
            }
            recipe = String.Format("{0}.{1}", recipeMgr, recipe);

            // Prefixes the names of the application and each ancestor, including the top object
            // whose parent is empty. For example, recipe R1 under application App whose parent Dev
            // is the root gives Dev.App.RecipeManager.R1.
            IMetaObjectStub parent = APEnvironment.ObjectMgr.GetMetaObjectStub(projHandle, oid);
            while (parent.ParentObjectGuid != Guid.Empty)
            {
              recipe = parent.Name + "." + recipe;
              parent = APEnvironment.ObjectMgr.GetMetaObjectStub(projHandle, parent.ParentObjectGuid);
            }
            recipe = parent.Name + "." + recipe;

            // Unknown recipe names cannot reach this point, because only the six recipe names lead
            // into this case.
            ExecuteOnlineRecipeCommand(_executeCommandList[i].Command, recipe, param);

            break;
        }
      }
    }
    #endregion
    #region IInputAction2 Members

    public void Load(Control control, int nProjectHandle, Guid gdOwningObject, IVisualElem elem)
    {
      if (control == null)
        throw new ArgumentNullException("control");
      if (!(control is ExecuteCommandInputActionControl))
        throw new ArgumentException("control");

      ExecuteCommandInputActionControl eqctrl = (ExecuteCommandInputActionControl)control;
      // Intellisense is initialized before the list is assigned to the control. Save later takes
      // the control's list back.
      eqctrl.InitializeIntellisense(nProjectHandle, gdOwningObject);
      eqctrl.ExecuteCommandList = _executeCommandList;
    }

    public bool RequiresElementInstance
    {
      // Always false.
      get { return false; }
    }
    #endregion

    #region IInputActionHasDeclaration3 Member
    public IVariableToDeclare[] GetVariablesToDeclare(int nProjectHandle, Guid gdOwningObject, IVisualElem optionalElem)
    {
      // The project handle and owning object are ignored; the result depends only on optionalElem.
      return this.GetVariablesToDeclare(optionalElem);
    }
    #endregion

    #region IInputAction3 Members
    public string LocalizedName
    {
      get { return Strings.ExecuteCommandInput_Name; }
    }
    #endregion


    #region IInputAction4 members
    public ICollection<string> AppendConfigurationXmlSnippet(IVisualElem visualElem, IWebVisualizationXmlGenerator xmlGenerator, XmlTextWriter xmlwriter)
    {
      // Any non-empty list adds a warning to the web visualization output. The method returns null
      // in every case.
      if (_executeCommandList != null && 0 < _executeCommandList.Count)
      {// When this action contains any commands then add warning to inform the user that it is not supported.
        xmlGenerator.AddWarning(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),
          "ExecuteCommandNotSupported_Warning"));
      }

      return null;
    }
    #endregion
    #region IInputActionReferencesVisualizations Members

    public string[] ReferencedVisuNames
    {
      get
      {
        // Requires the file dialog only when a LoadRecipeFrom or SaveRecipeAs item exists. The
        // newer compiler flag is tested first so that it also adds the message box; with neither
        // flag set, nothing is referenced.
        if (ContainsLoadSaveRecipeAction() && CompilerVersions.GE_V35_11)
          return new string[] { 
            "VisuDialogs.FileOpenSave",
            "VisuDialogs.MessageBox" };
        else if (ContainsLoadSaveRecipeAction() && CompilerVersions.GE_34)
          return new string[] { "VisuDialogs.FileOpenSave" };
        else
          return new string[0];
      }
    }
    #endregion
    #region IInputActionHasIECSnippets Members

    public IEnumerable<IInputCodeSnippet> STSnippets
    {
      get
      {
        List<IInputCodeSnippet> snippets = new List<IInputCodeSnippet>();
        // Items from index 128 onward produce no snippets and only a debug message.
        if (_executeCommandList.Count >= 128)
          Debug.Write("Too many execute command input actions configured. Some might not be converted correctly! ");
        for (int commandIndex = 0; commandIndex < Math.Min(128, _executeCommandList.Count) ; commandIndex++)
        {
          // Each non-empty parameter becomes a snippet tagged with one byte that combines the item
          // index with slot 0 for Parameter1 or slot 1 for Parameter2. Empty parameters produce no
          // snippet.
          byte srcPos = 0;
          ExecuteCommandItem execCom = _executeCommandList[commandIndex];
          if (!String.IsNullOrEmpty(execCom.Parameter1))
          {
            srcPos = ExecuteCommandItem.CodeGenerationHelper.CombineSourcePosition(commandIndex, 0);
            snippets.Add(new InputCodeSnippet(execCom.Parameter1, srcPos, false));
          }
          if (!String.IsNullOrEmpty(execCom.Parameter2))
          {
            srcPos = ExecuteCommandItem.CodeGenerationHelper.CombineSourcePosition(commandIndex, 1);
            snippets.Add(new InputCodeSnippet(execCom.Parameter2, srcPos, false));
          }
        }
        return snippets;
      }
    }

    public bool SetSnippetValue(string stSnippet, byte btTag)
    {
      int nIndex = 0;
      byte btIndex = 0;
      // Decodes the tag written by STSnippets. An index past the list returns false. A slot other
      // than 0 or 1 changes nothing but still returns true.
      ExecuteCommandItem.CodeGenerationHelper.SplitSourcePosition(btTag, out nIndex, out btIndex);
      if (!(nIndex < _executeCommandList.Count))
        return false;
      ExecuteCommandItem item = _executeCommandList[nIndex];
      switch (btIndex)
      {
        case 0:
          item.Parameter1 = stSnippet;
          break;
        case 1:
          item.Parameter2 = stSnippet;
          break;
      }

      return true;
    }
    #endregion

    #region IInputActionSupportsRefactoring members

    public bool Rename(PELTELOR.ElreVia.Refactoring.IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
    {
      bool renamed = false;
      int index;
      byte subPos;
      // The node position uses the same index and slot encoding as the snippet tags. An index past
      // the list, or any other slot, leaves renamed false.
      ExecuteCommandItem.CodeGenerationHelper.SplitSourcePosition(node.Position, out index, out subPos);
      if (index < _executeCommandList.Count)
      {
        ExecuteCommandItem item = _executeCommandList.GetItem(index);
        switch (subPos)
        {
          case 0:
            item.Parameter1 = Utilities.Replace(item.Parameter1, renameOperation, node, out renamed);
            break;
          case 1:
            item.Parameter2 = Utilities.Replace(item.Parameter2, renameOperation, node, out renamed);
            break;
        }

      }

      return renamed;
    }
    #endregion

    #region IInputActionSupportsGenericRefactoring members

    public bool Refactor(PELTELOR.ElreVia.Refactoring.IRefactoringHelper3 refactoringHelper3
        , PELTELOR.ElreVia.Refactoring.RefactoringExecutionPerformerEventArgs refactoringEvent
        , PELTELOR.ElreVia.Refactoring.ICrossRefCollection crossReferences
        , Guid objectGuid, ICrossReferenceNode node)
    {
      // Refactor follows the same position decoding as Rename.
      bool refactored = false;
      int index;
      byte subPos;
      ExecuteCommandItem.CodeGenerationHelper.SplitSourcePosition(node.Position, out index, out subPos);
      if (index < _executeCommandList.Count)
      {
        string replacement = null;
        ExecuteCommandItem item = _executeCommandList.GetItem(index);
        switch (subPos)
        {
          case 0:
            replacement = item.Parameter1;
            // The helper edits a copy through ref, and the item is written back only when the
            // helper reports a change.
            refactored = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, node.Position, ref replacement);
            if (refactored)
            {
              item.Parameter1 = replacement;
            }
            break;
          case 1:
            replacement = item.Parameter2;
            refactored = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, node.Position, ref replacement);
            if (refactored)
            {
              item.Parameter2 = replacement;
            }
            break;
        }
      }

      return refactored;
    }
    #endregion

    #region IInputActionSupportsConsistencyCheck Members

    public IInputActionConsistencyCheckResult CheckConsistency(IInputEvent inputEvent, int iActionNr, long lPosition, bool bIntegratedVisualization)
    {
      // Integrated visualizations are never checked. A null actions array also yields no result.
      if (bIntegratedVisualization)
        return null;

      IInputAction[] actions = inputEvent.Actions;
      if (actions != null)
      {
        bool bContainsWriteRemanent = false;
        int index = 0;
        // Finds the first LoadRecipeFrom, SaveRecipeAs or SaveRecipe item. When none matches,
        // index ends at Count.
        while (!bContainsWriteRemanent && (index < _executeCommandList.Count))
        {
          ExecuteCommandItem item = _executeCommandList[index];

          bContainsWriteRemanent = item.Command.Equals("LoadRecipeFrom") || item.Command.Equals("SaveRecipeAs")
            || item.Command.Equals("SaveRecipe");
          // Also treat "SaveRecipe" as a remanent command
          if (!bContainsWriteRemanent)
            index++;
        }
        if (bContainsWriteRemanent)
        {
          bool bCommandFollows = false;
          int nextAction = iActionNr;
          // A later item in this action keeps nextAction at iActionNr; otherwise a later action in
          // the event points to the next one. For example, a match at the last item of action 0 in
          // a two-action event gives nextAction 1.
          if (index < (_executeCommandList.Count - 1))
          {// There ore more commands following in this EC-action
            bCommandFollows = true;
          }
          else if (iActionNr < (actions.Length - 1))
          {// There are more actions following 
            bCommandFollows = true;
            nextAction = iActionNr + 1;
          }
          if (bCommandFollows)
          {
            // The warning position ORs the caller's position with the Parameter1 slot of the
            // matching item.
            return new InputActionConsistencyCheckResult(Strings.InputCommandInconsistent_Warning,
                Severity.Warning, lPosition | ExecuteCommandItem.CodeGenerationHelper.CombineSourcePosition(index, 0), nextAction, false);
          }
        }
      }
      return null;
    }
    #endregion
  }
}
