/*
 * Converts enumeration data types into text-list enumerations and keeps visualizations in step
 * with such types. ConvertToTextListEnumeration builds the replacement object and copies languages
 * and texts from an optional existing text list, through AddLocalizations and EvaluateValueString.
 * It then swaps the replacement in for the original. UpdateVisus walks every visual object in the
 * primary project and applies one of three per-node updates chosen by UpdateType. IsEnum,
 * GetAllEnums and IsVisible decide which objects and menu entries qualify. Several members read
 * the primary project without a null check and so assume one is open.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.TextList
{
  internal static class TextListEnumerationHelper
  {
    /// <summary>
    /// Returns the result of AddLocalizations, or true when no source text list is given. The
    /// replacement is stored under a fresh GUID, not the DUT's own.
    /// </summary>
    public static bool ConvertToTextListEnumeration(IDUTObject dutObject, int nProjectHandle, Guid dutObjectGuid, string stDutObjectName, int iDutObject, IMetaObjectStub mosTextListToAdd)
    {
      bool retVal = true;
      // The parent node and position are read before the DUT is removed, so the replacement can go
      // back into the same place.
      IPSNode pParent = APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle).FindNode(dutObjectGuid, true).ParentNode;
      IMetaObjectStub mosDut = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, dutObjectGuid);
      Guid parentGuid = mosDut.ParentObjectGuid;

      TextListEnumerationObject to = new TextListEnumerationObject();

      //Copy languages from given text list to enumeration text list
      ITextListObject2 newTextListObject = new TextListEnumerationTextListObject();
      ITextListObject txtObjOld = null;
      // Without a source text list, no languages are copied into the new text list and no texts
      // are filled in.
      if (mosTextListToAdd != null)
      {
        IMetaObject mo;
        if (((mo = APEnvironment.ObjectMgr.GetObjectToRead(mosTextListToAdd.ProjectHandle, mosTextListToAdd.ObjectGuid)) != null))
        {
          if ((txtObjOld = mo.Object as ITextListObject) != null)
          {
            foreach (string language in txtObjOld.Languages)
            {
              newTextListObject.AddLanguage(language);
            }
          }
        }
      }
      to.TextListObject = newTextListObject;
      // The enumeration takes over the DUT's declaration interface unchanged.
      to.Interface = dutObject.Interface;
      //Copy contents from given text list to enumeration text list
      if (txtObjOld != null)
      {
        // The DUT's parent object GUID becomes the evaluation context for the constant expressions
        // in row defaults.
        retVal = TextListEnumerationHelper.AddLocalizations(to.TextListObject, txtObjOld, parentGuid, dutObjectGuid);
      }
      // The original is removed only after the replacement is fully built. The replacement is
      // added under the old name and index, at the project root when the DUT had no parent node.
      APEnvironment.ObjectMgr.RemoveObject(nProjectHandle, dutObjectGuid);

      if (pParent != null)
      {
        pParent.AddNode(Guid.NewGuid(), to, stDutObjectName, iDutObject);
      }
      else
      {
        APEnvironment.ObjectMgr.AddObject(nProjectHandle, Guid.Empty, Guid.NewGuid(), to, stDutObjectName, iDutObject);
      }

      return retVal;
    }

    /// <summary>
    /// Fills each target row's language texts from the source list, keyed by the row's numeric
    /// value. The value is tracked like enumeration numbering: a row with a Default takes its
    /// evaluated value, and a row without one takes the previous value plus one. The counter starts
    /// at -1, so the first bare row gets 0. Example: rows A, B := 5 and C give 0, 5 and 6, and C's
    /// texts come from source ID "6".
    /// </summary>
    public static bool AddLocalizations(ITextListObject tloTarget, ITextListObject tloSource, Guid appGuid, Guid objGuid)
    {
      bool bAble = false;
      long iLongValue = -1;
      IEvaluationContext context = APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateContext(appGuid, objGuid);
      IConstantEvaluator evaluator = APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateConstantEvaluator(context);

      for (int i = 0; i < (tloTarget.Count - 1); i++)
      {
        ITextListRow textListRow = tloTarget.GetTextListRowAt(i);

        // Rows without an ID are skipped and do not advance the counter.
        if (string.IsNullOrEmpty(textListRow.ID)) continue;

        if (!string.IsNullOrEmpty(textListRow.Default))
        {
          long lValue;
          if (EvaluateValueString(appGuid, objGuid, textListRow.Default, out lValue))
          {
            iLongValue = lValue;
            bAble = false;
          }
          else
          {
            // A Default that cannot be evaluated leaves the counter unknown. This row and every
            // following row without a Default are skipped until a row with an evaluable Default
            // resets the counter.
            bAble = true;
            continue;
          }
        }
        else if (bAble)
        {
          continue;
        }
        else
        {
          iLongValue++;
        }

        // Language indexes of the target list match positions in LanguageTexts; texts for blank
        // language names are left untouched.
        for (int l = 0; l < tloTarget.Languages.Count; l++)
        {
          string stLang = tloTarget.Languages[l].ToString();
          if (!string.IsNullOrEmpty(stLang))
          {
            textListRow.LanguageTexts[l] = tloSource.GetTextFromID(iLongValue.ToString(), stLang);
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Evaluates a constant expression in the context of the given application and object and
    /// returns it as a long. Evaluation errors and non-integer literals give false, with value left
    /// at 0.
    /// </summary>
    internal static bool EvaluateValueString(Guid appGuid, Guid objGuid, string stValue, out long value)
    {
      IEvaluationContext context = APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateContext(appGuid, objGuid);
      IConstantEvaluator evaluator = APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateConstantEvaluator(context);

      value = 0;
      ILiteralValue lv;
      try
      {
        lv = evaluator.Evaluate(stValue);
      }
      catch
      {
        return false;
      }

      switch (lv.KindOf)
      {
        case KindOfLiteral.KindOfSigned:
          lv.GetSignedLong(out value);
          return true;
        case KindOfLiteral.KindOfUnsigned:
          ulong ulValue;
          lv.GetUnsignedLong(out ulValue);
          // The cast wraps in an unchecked context: an unsigned value above long.MaxValue, such as
          // 18446744073709551615, comes out negative, here -1.
          value = (long)ulValue;
          return true;
      }

      return false;
    }

    /// <summary>
    /// Decides whether a DUT is an enum by scanning its declaration tokens: after the first left
    /// parenthesis, the first operator token must be a right parenthesis. A missing snippet, or no
    /// left parenthesis before the end, gives false.
    /// </summary>
    public static bool IsEnum(IDUTObject dutObject)
    {
      string stDecl = dutObject.Interface.GetDeclarationSnippet();
      if (stDecl != null)
      {
        IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stDecl, false, false, false, false);
        Debug.Assert(scanner != null);
        IToken token;
        Operator kOp = Operator.NONE;
        while ((scanner.GetNext(out token) != TokenType.EOF) && (kOp == Operator.NONE))
        {
          if ((token.Type == TokenType.OPERATOR) && (scanner.GetOperator(token) == Operator.LPAREN))
          {
            while (scanner.GetNext(out token) != TokenType.EOF)
            {
              if (token.Type == TokenType.OPERATOR)
              {
                // The first operator after the parenthesis decides the result; later tokens are
                // not examined.
                return (scanner.GetOperator(token) == Operator.RPAREN);
              }
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Returns stubs of every DUT in the project whose declaration IsEnum accepts.
    /// </summary>
    public static List<IMetaObjectStub> GetAllEnums(int nProjectHandle)
    {
      List<IMetaObjectStub> all = new List<IMetaObjectStub>();
      foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
      {
        IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
        if (stub != null)
        {
          // The stub's type is checked before loading, so only DUT objects are opened for reading.
          if (typeof(IDUTObject).IsAssignableFrom(stub.ObjectType))
          {
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid);
            if (mo != null)
            {
              IDUTObject dut;
              if ((dut = mo.Object as IDUTObject) != null)
              {
                if (IsEnum(dut))
                {
                  all.Add(stub);
                }
              }
            }
          }
        }
      }
      return all;
    }

    /// <summary>
    /// Stops at the first visual object found.
    /// </summary>
    public static bool VisusInProject()
    {
      foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(APEnvironment.Engine.Projects.PrimaryProject.Handle))
      {
        IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, guid);
        if (stub != null)
        {
          if (typeof(IVisualObject).IsAssignableFrom(stub.ObjectType))
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Each visual object is first checked on a read copy. Only when that check reports a change is
    /// a writable copy fetched, updated the same way and stored, so unchanged visualizations are
    /// not written back.
    /// </summary>
    internal static void UpdateVisus(UpdateType conversionType, string stTextListEnumerationName)
    {
      foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(APEnvironment.Engine.Projects.PrimaryProject.Handle))
      {
        IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, guid);
        if (stub != null)
        {
          if (typeof(IVisualObject).IsAssignableFrom(stub.ObjectType))
          {
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid);
            if (mo != null)
            {
              IVisualObject visualObject;
              if ((visualObject = mo.Object as IVisualObject) != null)
              {
                if (UpdateVisualObject(visualObject, conversionType, stTextListEnumerationName, true))
                {
                  IMetaObject toModify = APEnvironment.ObjectMgr.GetObjectToModify(stub.ProjectHandle, stub.ObjectGuid);
                  if (toModify != null)
                  {
                    IVisualObject voModify;
                    if ((voModify = toModify.Object as IVisualObject) != null)
                    {
                      UpdateVisualObject(voModify, conversionType, stTextListEnumerationName, false);
                    }
                  }
                  APEnvironment.ObjectMgr.SetObject(toModify, true, null);
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// With bCheckOnly true nothing is modified, and the result only tells whether any text-change
    /// node would be updated. Returns false when the visualization's application has no precompile
    /// context.
    /// </summary>
    private static bool UpdateVisualObject(IVisualObject vo, UpdateType conversionType, string stTextListEnumerationName, bool bCheckOnly)
    {
      bool bResult = false;
      //does the visu use a TextListEnumeration any more
      IPreCompileContext pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(vo.ApplicationGuid);
      if (pcc != null)
      {
        IFlatVisualElementList fvel = APEnvironment.CreateFlatVisualElementWrapper();
        fvel.Initialize(vo.VisualElemList);
        foreach (IVisualElem ve in fvel)
        {
          foreach (ITypeNode tn in ve.DescriptionTree.TypeNodes)
          {
            // Only type nodes carrying one of these three attributes hold text-change values;
            // their first child is the list of text entries.
            if (tn.Attributes.HasAttribute("VisuElemsVisuFbElemSimpleTextChanges") || tn.Attributes.HasAttribute("ComboBoxIntegerAnalyzeNumVar")
              || tn.Attributes.HasAttribute("VisuElemsWinControlsVisuFbElemTextFieldTextChanges"))
            {
              ITypeNode textChangesNode = tn.GetChild(0);
              if (conversionType == UpdateType.AddTextList)
              {
                // Results are ORed, so one changed entry anywhere makes the whole visualization
                // count as changed.
                bResult |= TextListEnumerationHelper.AddTextListUpdate(vo.MetaObject.ObjectGuid, bCheckOnly, pcc, textChangesNode);
              }
              else if (conversionType == UpdateType.RemoveTextList)
              {
                bResult |= TextListEnumerationHelper.RemoveTextListUpdate(bCheckOnly, pcc, textChangesNode);
              }
              else if (conversionType == UpdateType.Rename && !string.IsNullOrEmpty(stTextListEnumerationName))
              {
                // Rename runs only when a non-empty old name is given.
                bResult |= TextListEnumerationHelper.RenameUpdate(vo.MetaObject.ObjectGuid, stTextListEnumerationName, bCheckOnly, pcc, textChangesNode);
              }
            }
          }
        }
      }
      return bResult;
    }

    /// <summary>
    /// Refreshes entries already bound to the renamed type. For each marked entry whose stored type
    /// text equals stOldName, the variable is looked up again. If it still has an enum type marked
    /// textlistenumeration, the entry is replaced by one holding the current type.
    /// </summary>
    private static bool RenameUpdate(Guid visuGuid, string stOldName, bool bCheckOnly, IPreCompileContext pcc, ITypeNode textChangesNode)
    {
      const bool bResult = true;
      bool bHasChanged = false;
      for (int i = 0; i < textChangesNode.ChildCount; i++)
      {
        IBasicTypeNode pTextBasicNode;
        if (((pTextBasicNode = textChangesNode.GetChild(i) as IBasicTypeNode) != null)
          && (pTextBasicNode.Value != null))
        {
          ITextListEnumerationInfo info;
          if (((info = pTextBasicNode.Value as ITextListEnumerationInfo) != null)
            && (info.Type.ToString() == stOldName)
            && (pTextBasicNode.Attributes.HasAttribute("AcceptsTextListEnum")))
          {
            IExpressionInfo exprInfo = pcc.GetExpressionInfo(Utilities.GetLanguageModelContextGuid(pcc, visuGuid),
              info.Name);
            if ((exprInfo != null) && (exprInfo.Type != null)
              && (exprInfo.Type.Class == TypeClass.Enum))
            {
              // Only the first matching signature is checked for the attribute; when no signature
              // is found, nothing changes.
              ISignature[] aSig = pcc.FindSignature(exprInfo.Type.ToString());
              if (aSig.Length > 0)
              {
                if (aSig[0].HasAttribute("textlistenumeration"))
                {
                  if (!bCheckOnly)
                  {
                    pTextBasicNode.Value = new TextListEnumerationInfo(info.Name, exprInfo.Type);
                  }
                  bHasChanged |= bResult;
                }
              }
            }
          }
        }
      }
      return bHasChanged;
    }

    /// <summary>
    /// Undoes bindings whose type lost the textlistenumeration attribute: such entries go back to
    /// the plain variable name string. Entries whose type has no signature at all stay as they are.
    /// </summary>
    private static bool RemoveTextListUpdate(bool bCheckOnly, IPreCompileContext pcc, ITypeNode textChangesNode)
    {
      const bool bResult = true;
      bool bHasChanged = false;
      for (int i = 0; i < textChangesNode.ChildCount; i++)
      {
        IBasicTypeNode pTextBasicNode;
        if (((pTextBasicNode = textChangesNode.GetChild(i) as IBasicTypeNode) != null)
          && (pTextBasicNode.Value != null))
        {
          ITextListEnumerationInfo info;
          if (((info = pTextBasicNode.Value as ITextListEnumerationInfo) != null)
          && (pTextBasicNode.Attributes.HasAttribute("AcceptsTextListEnum")))
          {
            ISignature[] aSig = pcc.FindSignature(info.Type.ToString());
            if (aSig.Length > 0)
            {
              if (!aSig[0].HasAttribute("textlistenumeration"))
              {
                if (!bCheckOnly)
                {
                  pTextBasicNode.Value = info.Name;
                }
                bHasChanged |= bResult;
              }
            }
          }
        }
      }
      return bHasChanged;
    }

    /// <summary>
    /// Binds plain entries to text-list enumerations. An entry that holds a variable name, is not
    /// already wrapped, and resolves to an enum type marked textlistenumeration is replaced by a
    /// TextListEnumerationInfo with that name and type.
    /// </summary>
    private static bool AddTextListUpdate(Guid visuGuid, bool bCheckOnly, IPreCompileContext pcc, ITypeNode textChangesNode)
    {
      const bool bResult = true;
      bool bHasChanged = false;
      for (int i = 0; i < textChangesNode.ChildCount; i++)
      {
        IBasicTypeNode pTextBasicNode;
        if (((pTextBasicNode = textChangesNode.GetChild(i) as IBasicTypeNode) != null)
          && (pTextBasicNode.Value != null)
          && (!(pTextBasicNode.Value is ITextListEnumerationInfo))
          && (pTextBasicNode.Attributes.HasAttribute("AcceptsTextListEnum")))
        {
          IExpressionInfo exprInfo = pcc.GetExpressionInfo(Utilities.GetLanguageModelContextGuid(pcc, visuGuid),
            pTextBasicNode.Value.ToString());
          if ((exprInfo != null) && (exprInfo.Type != null)
            && (exprInfo.Type.Class == TypeClass.Enum))
          {
            ISignature[] aSig = pcc.FindSignature(exprInfo.Type.ToString());
            if (aSig.Length > 0)
            {
              if (aSig[0].HasAttribute("textlistenumeration"))
              {
                if (!bCheckOnly)
                {
                  pTextBasicNode.Value = new TextListEnumerationInfo(pTextBasicNode.Value.ToString(), exprInfo.Type);
                }
                bHasChanged |= bResult;
              }
            }
          }
        }
      }
      return bHasChanged;
    }

    /// <summary>
    /// Decides menu visibility for conversions, and handles only the Add and Remove types. For Add,
    /// every selected node must be a DUT that IsEnum accepts; for Remove, every selected node must
    /// be a text-list enumeration object. An empty selection, any other type or any non-matching
    /// node gives false.
    /// </summary>
    internal static bool IsVisible(bool bContextMenu, UpdateType conversionType)
    {
      //Only visible in the context menu of the navigator
      if (!bContextMenu)
      {
        return false;
      }
      if (!(APEnvironment.Engine.Frame.ActiveView is NavigatorControl.INavigatorControl))
      {
        return false;
      }

      bool bEnum = true;
      ISVNode[] selectedNodes;
      if (conversionType == UpdateType.AddTextList)
      {
        selectedNodes = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;
      }
      else if (conversionType == UpdateType.RemoveTextList)
      {
        selectedNodes = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;
      }
      else
      {
        return false;
      }
      if (selectedNodes.Length < 1)
      {
        return false;
      }
      if (conversionType == UpdateType.AddTextList)
      {
        foreach (ISVNode node in selectedNodes)
        {
          IMetaObjectStub mos = node.GetMetaObjectStub();
          if (typeof(IDUTObject).IsAssignableFrom(mos.ObjectType))
          {
            IDUTObject dutObject;
            if ((dutObject = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as IDUTObject) != null)
            {
              // The &= keeps checking all nodes, so one non-enum DUT makes the result false.
              bEnum &= TextListEnumerationHelper.IsEnum(dutObject);
            }
            else
            {
              return false;
            }
          }
          else
          {
            return false;
          }
        }
        return bEnum;
      }
      else if (conversionType == UpdateType.RemoveTextList)
      {
        foreach (ISVNode node in selectedNodes)
        {
          IMetaObjectStub mos = node.GetMetaObjectStub();
          if (!typeof(ITextListEnumerationObject).IsAssignableFrom(mos.ObjectType))
          {
            return false;
          }

        }
        return true;
      }
      return false;
    }

    public static bool SwitchableTextListEnumerationEditorActive
    {
      get
      {
        return APEnvironment.Engine.Frame.ActiveView is ISwitchableTextListEnumerationEditor;
      }
    }
  }
}
