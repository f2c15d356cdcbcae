/*
 * Base for trace configuration controllers that let a user pick variables and parameters through
 * the input assistant or IntelliSense, and then check the chosen name. LauchInputAssistant records
 * the current data source name before opening the assistant. OnInputAssistantVariable, the
 * callback for the variable category, filters candidates by that name and by the pointer flag that
 * subclasses set through AllowPointers. IntelliSenseItemsCallback builds its list from the
 * categories a subclass supplies. IsTraceVariable validates a typed expression, and
 * DetermineSignal sorts it into variable or parameter.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Common {
  using System;
  using System.Collections.Generic;
  using System.Drawing;

  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.DataSourcesObject;
  using PELTELOR.ElreVia.InputAssistant;
  using PELTELOR.ElreVia.TraceObject;
  using PELTELOR.ElreVia.Utilities;

  internal abstract class AbstractTraceConfigController
  {
    protected int _iProjectHandle;
    protected Guid _gdApplication;
    protected Guid _gdVisualization;
    /// <summary>
    /// Read only by OnInputAssistantVariable; it stays false until a subclass sets AllowPointers,
    /// so pointer variables are rejected by default.
    /// </summary>
    bool _bAllowPointers;
    IEditor _owningEditor = null;
    protected IDataSourceObject _dataSource;
    /// <summary>
    /// Refreshed on each LauchInputAssistant call; null means no data source filter is applied.
    /// </summary>
    string _stDataSourceName;

    internal AbstractTraceConfigController(int iProjectHandle, Guid gdApplication, Guid gdVisualization,
      IDataSourceObject dataSource) {
      _iProjectHandle = iProjectHandle;
      _gdApplication = gdApplication;
      _gdVisualization = gdVisualization;
      _dataSource = dataSource;
    }

    internal void SetOwningEditor(IEditor editor) {
      _owningEditor = editor;
    }

    /// <summary>
    /// Does nothing when no owning editor has been set; the object the editor returns is not kept.
    /// </summary>
    protected void RetrieveModifiableObjectOfOwningEditor() {
      if (null != _owningEditor) {
        _owningEditor.GetObjectToModify();
      }
    }

    protected IVariablesInputAssistantCategory CreateVarInputCategory(string stCategoryName,
      TypeClass[] allowedTypeClasses, AcceptVariableEventHandler eventHandler, out bool bAllowPointers) {
      // A pointer is allowed when TypeClass.Pointer appears in the list, that is, when the index
      // found is not -1. For example, s_PrimitiveTypeClasses gives true and
      // s_AllowedConditionTypeClasses gives false.
      bAllowPointers = (-1 != Fun.FindFirstEqIdx(TypeClass.Pointer, allowedTypeClasses));
      IVariablesInputAssistantCategory category = APEnvironment.CreateVariablesInputAssistantCategory();
      category.Name = stCategoryName;
      category.CallbackVariable = eventHandler;
      category.typeClasses = allowedTypeClasses;
      category.SetFlag(CategoryFlags.SectionLocal, false);
      return category;
    }

    protected IInputAssistantCategory CreateParamInputCategory() {
      IInputAssistantCategory category = APEnvironment.CreateParameterInputAssistantCategory();
      category.Name = Strings.TraceParameterCategory;
      return category;
    }

    protected bool AllowPointers {
      set {
        _bAllowPointers = value;
      }
    }

    /// <summary>
    /// Includes Pointer, Reference, Subrange and Array as well as the elementary types.
    /// </summary>
    protected static readonly TypeClass[] s_PrimitiveTypeClasses = {
    TypeClass.Bool,
    TypeClass.Bit,
    TypeClass.Byte,
    TypeClass.Word,
    TypeClass.DWord,
    TypeClass.LWord,
    TypeClass.SInt,
    TypeClass.Int,
    TypeClass.DInt,
    TypeClass.LInt,
    TypeClass.USInt,
    TypeClass.UInt,
    TypeClass.UDInt,
    TypeClass.ULInt,
    TypeClass.Real,
    TypeClass.LReal,
    TypeClass.Time,
    TypeClass.Date,
    TypeClass.DateAndTime,
    TypeClass.TimeOfDay,
    TypeClass.Pointer,
    TypeClass.Reference,
    TypeClass.Subrange,
    TypeClass.Array,
    TypeClass.LTime
    };

    /// <summary>
    /// Bool and integer type classes only: no reals, times, dates, pointers or arrays.
    /// </summary>
    protected static readonly TypeClass[] s_AllowedConditionTypeClasses = {
    TypeClass.Bool,
    TypeClass.Byte,
    TypeClass.Word,
    TypeClass.DWord,
    TypeClass.LWord,
    TypeClass.SInt,
    TypeClass.Int,
    TypeClass.DInt,
    TypeClass.LInt,
    TypeClass.USInt,
    TypeClass.UInt,
    TypeClass.UDInt,
    TypeClass.ULInt
    };

    protected bool OnInputAssistantVariable(IPreCompileContext pcc, ISignature signature, IVariable variable, 
      ISignature signTopLevel, ISignature signCurrent) {
      // When a data source name was recorded, only variables whose top-level signature name
      // matches it, ignoring case, are accepted. For example, "Plc" accepts "PLC".
      if (null != _stDataSourceName) {
        if (!_stDataSourceName.Equals(signTopLevel.OrgName, StringComparison.OrdinalIgnoreCase)) {
          return false;
        }
      }

      // Pointer-typed variables pass only when pointers are allowed; variables of any other type
      // pass.
      return (_bAllowPointers || !(variable.Type is IPointerType));
    }

    protected void IntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts,
      out string[] descriptions, out bool bIncludeKeywordsIfAppropriate) {

      bIncludeKeywordsIfAppropriate = false;

      IIntelliSenseBuilder intelliSenseBuilder = APEnvironment.CreateIntelliSenseBuilder();
      intelliSenseBuilder.Categories = IntellisenseCategories;
      // The list is built from the subclass's IntellisenseCategories for this access path, then
      // cut down to selectable items and folders.
      IInputAssistantItem[] allItems = intelliSenseBuilder.GetItems(stAccessPath, _iProjectHandle, _gdApplication);
      IList<IInputAssistantItem> items = GetSelectable(allItems);

      int iCount = items.Count;
      icons = new Icon[iCount];
      texts = new string[iCount];
      descriptions = new string[iCount];

      // The three output arrays run in parallel: index i describes the same item in each, and a
      // null comment becomes an empty string.
      for (int i = 0; i!=iCount; i++) {
        IInputAssistantItem2 inputAssistantItem2 = items[i] as IInputAssistantItem2;
        icons[i] = inputAssistantItem2.Icon;
        texts[i] = inputAssistantItem2.Name;
        if (null == inputAssistantItem2.Comment) {
          descriptions[i] = string.Empty;
        } else {
          descriptions[i] = inputAssistantItem2.Comment;
        }
      }
    }

    protected abstract IInputAssistantCategory[] IntellisenseCategories { get; }

    protected string LauchInputAssistant(System.Windows.Forms.IWin32Window owner,
      IInputAssistantCategory[] inputAssistantCategories) {

      // The data source name is recorded before the assistant opens, so the variable callback
      // filters against the current source.
      if (null == _dataSource) {
        _stDataSourceName = null;
      } else {
        _stDataSourceName = _dataSource.MetaObject.Name;
      }

      IInputAssistantService inputAssistantService = APEnvironment.CreateInputAssistantService();
      return inputAssistantService.Invoke(inputAssistantCategories, null, null, null, null, null, _iProjectHandle,
        _gdApplication, owner);
    }

    static IList<IInputAssistantItem> GetSelectable(IEnumerable<IInputAssistantItem> items) {
      List<IInputAssistantItem> ret = new List<IInputAssistantItem>();
      foreach(IInputAssistantItem item in items) {
        // Items that are not selectable but have children are kept, so folders remain navigable.
        if (item.Selectable || 0!= item.GetItems().Length) {  //check for folders
          ret.Add(item);
        }
      }
      return(ret);
    }

    /// <summary>
    /// Succeeds only for a resolvable variable that is not a pointer or reference and has no
    /// Unicode identifier. A property also needs its monitoring attribute set to the variable or
    /// call value. On failure, t stays null, stErrorMsg gives the reason, and bUnicodeIdentifier is
    /// true only in the Unicode case.
    /// </summary>
    protected bool IsTraceVariable(string stVarName, out IType t, out string stErrorMsg, out bool bUnicodeIdentifier) {
      t = null;
      bUnicodeIdentifier = false;
      IIECExprInfo exprInfo = APEnvironment.TraceTypeHelper.GetIECExprInfo(stVarName, _gdApplication);
      if(null == exprInfo || null == exprInfo.Var
        || exprInfo.Type is IPointerType
        || exprInfo.Type is IReferenceType) {

        stErrorMsg = Strings.NotATraceVariable;
        return false;
      }
      if (exprInfo.Var.GetFlag(VarFlag.Unicode)) {
        stErrorMsg = Strings.NotATraceVariableUnicode;
        bUnicodeIdentifier = true;
        return false;
      }
      string stAttribMonitoring = CompileAttributes.ATTRIBUTE_MONITORING;
      string stAttribValueVariable = CompileAttributes.ATTRIBUTEVALUE_VARIABLE;
      string stAttribValueCall = CompileAttributes.ATTRIBUTEVALUE_CALL;
      if (exprInfo.IsProperty
        && (!exprInfo.Var.HasAttribute(stAttribMonitoring)
         || (exprInfo.Var.GetAttributeValue(stAttribMonitoring) != stAttribValueVariable
          && exprInfo.Var.GetAttributeValue(stAttribMonitoring) != stAttribValueCall))) {

        stErrorMsg = Strings.MonitoringAttributeMissing;
        return false;
      }
      t = exprInfo.Type;
      stErrorMsg = string.Empty;
      return true;
    }

    /// <summary>
    /// Items the parameter helper recognizes as parameter locations become Parameter; everything
    /// else defaults to Variable.
    /// </summary>
    protected ESignal DetermineSignal(string stItem) {
      ESignal signal = ESignal.Variable;
      if(APEnvironment.ParamHelper.IsParamLoc(stItem)) {
        signal = ESignal.Parameter;
      }
      return signal;
    }
  }
}
