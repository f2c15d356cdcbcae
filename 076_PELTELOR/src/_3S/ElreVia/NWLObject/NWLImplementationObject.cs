/*
 * Keeps the ordered list of networks behind a network-based implementation and turns it into
 * compiler input: text declaration and implementation snippets, or structured snippets built
 * through a language model builder. Most queries hand a visitor to Accept and read the result from
 * that visitor afterwards. Positions are split into a network item id, an element kind and an
 * offset; GetPositionText, GetContentString, Replace and the searchable-block methods all use them
 * to find an item. Setting OwnerObject checks or reassigns item ids, and the add, insert and
 * replace methods give new networks ids while ids are valid, link them back here and raise
 * Changed. A static handler, hooked once per type, reloads language models of queued objects when
 * the primary project finishes loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.NWLObject
{
  /// <summary>
  /// Fields marked with DefaultDuplication.Reference are shared by a duplicate, while the network
  /// list is cloned, so a copy owns its own networks; AfterClone then links those networks to the
  /// copy.
  /// </summary>
  [TypeGuid("{25E509DE-33D4-4447-93F8-C9E4EA381C8B}"), StorageVersion("3.3.0.0")]
  public class NWLImplementationObject : GenericObject2, INWLImplementationObject2, IConsistent
  {
    [DefaultSerialization("NetworkListComment"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Reference)]
    string _stNWLComment = "";

    [DefaultSerialization("DefaultViewMode"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Reference)]
    string _stDefaultViewMode = "Fbd";

    /// <summary>
    /// Storage writes this list as a non-generic collection for storage versions inside the range
    /// given in the attribute. The list order is the network order, and visitors report network
    /// indexes into it (see GetPositionText and GetContentString).
    /// </summary>
    [DefaultSerialization("NetworkList"), StorageVersion("3.3.0.0")]
    [StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
    [DefaultDuplication(DuplicationMethod.Clone)]
    LList<INetwork> _networkList = new LList<INetwork>();

    /// <summary>
    /// Starts at 1 and is overwritten only by GetNextBranchCounter with the value the branch
    /// visitor finds.
    /// </summary>
    [DefaultSerialization("BranchCounter"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Reference)] 
    int _nBranchCounter = 1;

    /// <summary>
    /// False until the OwnerObject setter has run with a non-null owner; the add, insert and
    /// replace methods give a new network ids only while it is true. Without this, networks added
    /// before an owner exists would get ids from a null generator.
    /// </summary>
    [DefaultSerialization("ValidIds"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Reference)]
    bool _bValidIds = false;

    /// <summary>
    /// Taken from the owner in the OwnerObject setter and null before that; it feeds the id adder,
    /// the id setter and the rename, add and remove refactorers.
    /// </summary>
    IUniqueIdGenerator _idGenerator;

    IObject _ownerObject;

    /// <summary>
    /// Set by either declaration snippet method when its provider reports the instance variable
    /// attribute, and never cleared in this class; SignatureAttributes reads it.
    /// </summary>
    bool _bInstanceVarAttributeDeclared = false;

    // indicates whether this impl object contains at least one inconsistency
    bool _bInconsistent;

    /// <summary>
    /// Shared by all instances and public, so entries can be queued from outside;
    /// OnProjectLoadFinished works through it and empties it whenever the primary project finishes
    /// loading, even when it had no entries.
    /// </summary>
    public static LList<ObjectToCheckAfterProjectLoad> ObjectsToCheckAfterLoad = new LList<ObjectToCheckAfterProjectLoad>();
    /// <summary>
    /// Set true only when the primary project finished loading with entries still queued; nothing
    /// in this class sets it back to false.
    /// </summary>
    public static bool ProjectLoadAlreadyFinished = false;
    private static IRefactoringHelper RefactoringHelper
    {
      // Reads the helper from the refactoring service on every access rather than caching it.
      get { return APEnvironment.RefactoringService.Helper; }
    }

    /// <summary>
    /// Only networks that implement INetwork3 carry a back-reference to their implementation; null
    /// networks and other network types are left untouched. Passing null as implObj detaches a
    /// network, as ReplaceNetwork and RemoveNetwork do.
    /// </summary>
    static void SetImplObjOfNetwork(INetwork network, INWLImplementationObject implObj)
    {
      if (network == null)
        return;

      if (network is INetwork3)
        ((INetwork3)network).ImplObj = implObj;
    }

    /// <summary>
    /// Runs once, when the type is first used, so the load handler is hooked a single time for all
    /// instances.
    /// </summary>
    static NWLImplementationObject()
    {
      APEnvironment.ObjectMgr.ProjectLoadFinished += OnProjectLoadFinished;
    }

    /// <summary>
    /// Acts only on the load of the primary project; events for other projects, or when there is no
    /// primary project, return before the queue is cleared. For each queued entry whose signature
    /// has EN as its first input or ENO as its first output, the object to load is read and its
    /// language model is put again with false as the second argument.
    /// </summary>
    static void OnProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
    {
      if (APEnvironment.Engine.Projects.PrimaryProject == null)
        return;
      if (e.ProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
        return;

      if (ObjectsToCheckAfterLoad.Count > 0)
      {
        ProjectLoadAlreadyFinished = true;

        foreach (ObjectToCheckAfterProjectLoad posToCheck in ObjectsToCheckAfterLoad)
        {
          IPreCompileContext preContext;
          ISignature sig = APEnvironment.LanguageModelMgr.FindSignature(posToCheck.ObjectGuidSignature, out preContext);

          // When the signature lookup yields no precompile context, a second context is requested;
          // the entry is skipped only if there is still none or no signature was found.
          if (preContext == null)
          {
            preContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty);
          }
          if (preContext != null && sig != null)
          {
            IVariable[] inputVars = sig.AllInputs;
            IVariable[] outputVars = sig.Outputs;
            // Names are upper-cased and trimmed before comparing, so a first input named "en "
            // counts as EN. An empty input list falls through to the output test, and an empty
            // output list with no EN input skips the entry.
            if ((inputVars.Length != 0 && inputVars[0].OrgName.ToUpperInvariant().Trim() == "EN") || (outputVars.Length != 0 && outputVars[0].OrgName.ToUpperInvariant().Trim() == "ENO"))
            {
              // The object read here is ObjectGuidToLoad, which may be a different object from the
              // one whose signature was tested; only objects that provide a language model are
              // passed on.
              IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, posToCheck.ObjectGuidToLoad);
              if (metaObj.Object is ILanguageModelProvider)
              {
                APEnvironment.LanguageModelMgr.PutLanguageModel((ILanguageModelProvider)metaObj.Object, false);
              }
            }
          }
        }
      }
      // Clearing here means every entry is dropped after one pass, whether it matched, failed the
      // lookup or was not a language model provider.
      ObjectsToCheckAfterLoad.Clear();
    }

    public override void AfterClone()
    {
      // Every network is linked back to this instance once the base class has finished, so
      // networks that were copied or read in report this object as their implementation.
      base.AfterClone();
      foreach (INetwork n in _networkList)
        SetImplObjOfNetwork(n, this);
    }

    public override void AfterDeserialize()
    {
      base.AfterDeserialize();
      foreach (INetwork n in _networkList)
        SetImplObjOfNetwork(n, this);
    }

    /// <summary>
    /// Builds "Network N / description" for a position; a negative position gives null and a
    /// position whose item is not found gives "Unknown Position". The position is split twice:
    /// first into the network item part and the offset inside the element, then the network item
    /// part into item id and element kind.
    /// </summary>
    public string GetPositionText(long nPosition)
    {
      long nOffsetInPosition;
      short nOffsetInElement;

      string stPos = string.Empty;

      if (nPosition < 0)
      {
        return null;
      }

      PositionHelper.SplitPosition(nPosition, out nOffsetInPosition, out nOffsetInElement);

      long nObjId;      // high 4 byte
      long nElement;    // low 2 byte
      NWLElementPosition.Split(nOffsetInPosition, out nObjId, out nElement);

      // The collector looks for the item with id nObjId and also gathers the ST snippets it
      // passes, which the numbering below uses; the wrapping visitor records which network the
      // item was found in.
      NWLSTSnippetCollector stVisitor = new NWLSTSnippetCollector(nObjId);
      NWLItemVisitor visit = new NWLItemVisitor(stVisitor);

      Accept(visit);

      if (stVisitor.Item != null)
      {
        // CurrentNetwork is zero-based, hence the +1; the # placeholders print no leading zeros,
        // so index 2 gives "Network 3".
        string itemPos = (visit.CurrentNetwork + 1).ToString("Network #####");
        string itemDesc = string.Empty;
        if (stVisitor.Item is IOperand)
        {
          IOperand opnd = (IOperand)stVisitor.Item;
          // An operand whose expression is the literal "???" is described by its flags instead:
          // RETURN if the return flag is set, else JUMP if the jump flag is set, else the "???"
          // text itself.
          if (opnd.OperandExpr != "???")
          {
            itemDesc = Strings.NWLOperand + " '" + ((IOperand)stVisitor.Item).OperandExpr + "'";
          }
          else if (opnd.Flags.Return)
          {
            itemDesc = Strings.NWLOperand + " 'RETURN'";
          }
          else if (opnd.Flags.Jump)
          {
            itemDesc = Strings.NWLOperand + " 'JUMP'";
          }
          else
          {
            itemDesc = Strings.NWLOperand + " '" + ((IOperand)stVisitor.Item).OperandExpr + "'";
          }
        }
        else if (stVisitor.Item is IBoxTreeOperand)
        {
          itemDesc = Strings.NWLOperand + " '" +
              ((IBoxTreeOperand)stVisitor.Item).Operand.OperandExpr + "'";
        }
        else if (stVisitor.Item is IBoxTreeBox)
        {
          // Boxes are classified in this order: function block call, operator-like call with a
          // known operator, plain call, FetOp_Call, AFetCall, method call, box providing an ST
          // snippet, and any other box. Order matters because a later test is reached only when
          // every earlier one failed.
          if (((BoxTreeBox)stVisitor.Item).CallType == Operator.FB_Call)
          {
            string strInstance = string.Empty;
            // With no instance the text becomes "':Type'", an empty name before the colon.
            if (((BoxTreeBox)stVisitor.Item).Instance != null)
            {
              strInstance = ((BoxTreeBox)stVisitor.Item).Instance.OperandExpr;
            }
            itemDesc = Strings.NWLFunctionBlock + " '" + strInstance + ":" +
                ((BoxTreeBox)stVisitor.Item).BoxType + "'";
          }
          else if (Common.OperatorLikeCall(stVisitor.Item as IBoxTreeBox) &&
              Common.GetOperator(stVisitor.Item as IBoxTreeBox) != null)
          {
            itemDesc = Strings.NWLOperator + " '" +
                ((BoxTreeBox)stVisitor.Item).BoxType + "'";
          }
          else if (((BoxTreeBox)stVisitor.Item).CallType == Operator.Call)
          {
            itemDesc = Strings.NWLFunction + " '" +
                ((BoxTreeBox)stVisitor.Item).BoxType + "'";
          }
          else if (((BoxTreeBox)stVisitor.Item).CallType == Operator.FetOp_Call)
          {
            itemDesc = Strings.NWLProgram + " '" +
                ((BoxTreeBox)stVisitor.Item).BoxType + "'";
          }
          else if (((BoxTreeBox)stVisitor.Item).CallType == Operator.AFetCall)
          {
            itemDesc = Strings.NWLAction + " '" +
                ((BoxTreeBox)stVisitor.Item).BoxType + "'";
          }
          else if (((BoxTreeBox)stVisitor.Item).CallType == Operator.MethodCall)
          {
            itemDesc = Strings.NWLMethod + " '" +
                ((BoxTreeBox)stVisitor.Item).BoxType + "'";
          }
          else if (stVisitor.Item is IBoxTreeBox8 &&
              (stVisitor.Item as IBoxTreeBox8).ProvidesSTSnippet)
          {
            // IndexOf gives -1 for a snippet not in the collected list, so the shown number is 0
            // then; the third snippet met shows as "(3)".
            int nIndex = stVisitor.STSnippets.IndexOf(
                ((IBoxTreeBox7)stVisitor.Item).STSnippet) + 1;
            itemDesc = Strings.NWLBox + " '" +
                ((BoxTreeBox)stVisitor.Item).BoxType + string.Format(" ({0})'", nIndex);
          }
          else
          {
            itemDesc = Strings.NWLBox + " '" +
                ((BoxTreeBox)stVisitor.Item).BoxType + "'";
          }

          // The EN element kind on a box marks a position inside the box's EN or ENO assignment,
          // so the assignment text is put in front of the box description.
          if (nElement == NWLElementPosition.EnParam)     // box returns 'EN' or 'ENO'
          {
            itemDesc = string.Format("{0} {1}", Strings.NWLEnEnoAssignment, itemDesc);
          }
        }
        else if (stVisitor.Item is IBoxTreeAssign)
        {
          string outParam = string.Empty;
          // Only the first output is named; an assignment with no outputs, or a null first output,
          // is described by the assignment text alone.
          if (((BoxTreeAssign)stVisitor.Item).Outputs.List.Length > 0 &&
              ((BoxTreeAssign)stVisitor.Item).Outputs.List[0] != null)
          {
            outParam = " '" +
                ((BoxTreeAssign)stVisitor.Item).Outputs.List[0].OperandExpr + "'";
          }
          itemDesc = Strings.NWLAssignment + outParam;
        }
        else if (stVisitor.Item is IBoxTreeDemux)
        {
          itemDesc = Strings.NWLBranch;
        }
        else if (stVisitor.Item is IILStatement)
        {
          // Builds the IL text as operator, a space, prefix, operand expression and postfix; for
          // example operator LD, empty prefix, operand x and empty postfix give "LD x".
          itemDesc = Strings.NWLStatement + " '" + ((ILStatement)stVisitor.Item).Operator + " " +
              ((ILStatement)stVisitor.Item).PreFix +
              ((ILStatement)stVisitor.Item).Operand.OperandExpr +
              ((ILStatement)stVisitor.Item).PostFix + "'";
        }
        else if (stVisitor.Item is ISTSnippet)
        {
          // The snippet number is 1-based like the box numbering above, and the line text comes
          // from the snippet's own GetPositionText for the same id.
          int nIndex = stVisitor.STSnippets.IndexOf(stVisitor.Item as ISTSnippet) + 1;

          itemDesc = string.Format("Execute ({0}) '", nIndex) +
                ((ISTSnippet)stVisitor.Item).Snippet.GetPositionText(nObjId) + "'";
        }
        stPos = itemPos + " / " + itemDesc;
      }

      // stPos stays empty only when no item with the id was found, since every found item sets it.
      if (!string.IsNullOrEmpty(stPos))
        return stPos;

      return "Unknown Position";
    }

    /// <summary>
    /// Order matters when the owner is set: ids are checked first, and corruption drops _bValidIds;
    /// the generator is then taken from the owner and either fresh ids are assigned or the existing
    /// ids are kept and fed to the generator visitor. Boxes and instance operands are repaired
    /// afterwards, and ids are marked valid. A null owner is only stored, leaving _idGenerator and
    /// _bValidIds as they were.
    /// </summary>
    public IObject OwnerObject
    {
      set
      {
        _ownerObject = value;

        if (_ownerObject != null)
        {
          NWLItemIdVerifier valueVerifier = new NWLItemIdVerifier();
          Accept(new NWLItemVisitor(valueVerifier));

          if (valueVerifier.Corrupted)
            _bValidIds = false;

          _idGenerator = _ownerObject.UniqueIdGenerator;

          if (!_bValidIds)
          {
            Accept(new NWLItemVisitor(new NWLItemIdSetter(_idGenerator)));
          }
          else
          {
            Accept(new NWLItemVisitor(new NWLItemIdGeneratorInitalizer(_idGenerator)));
          }

          Accept(new NWLItemVisitor(new NWLItemBoxRepair()));
          Accept(new NWLInstanceOperandVisitor());

          _bValidIds = true;
        }
      }
      get
      {
        return _ownerObject;
      }
    }

    /// <summary>
    /// With nLength 0 and bWord set, the word around nOffset is returned and the offset and length
    /// are moved onto it; an offset at or past the end gives null. With nLength 0 and bWord clear,
    /// the whole string is returned with offset 0 and its full length. Any other length takes a
    /// substring from nOffset.
    /// </summary>
    string GetContentString(string st, ref short nOffset, ref int nLength, bool bWord)
    {
      if (nLength == 0)
      {
        if (bWord)
        {
          if (nOffset < st.Length)
          {
            int nStart = TextUtilities.FindWordStart(st, nOffset, null);
            int nEnd = TextUtilities.FindWordEnd(st, nOffset, null);

            nOffset = (short)nStart;
            nLength = nEnd - nStart;

            return st.Substring(nOffset, nLength);
          }
          else
          {
            return null;
          }
        }
        nOffset = 0;
        nLength = st.Length;
        return st;
      }

      // The length is capped by the string length minus the offset, so a large length is clipped
      // to the end of the string.
      nLength = Math.Min(nLength, st.Length - nOffset);
      // For a 10-character string with offset 4 and length 20, the length becomes 6 and characters
      // 4 to 9 are returned; the offset must lie inside the string or Substring throws.
      return st.Substring(nOffset, nLength);
    }

    /// <summary>
    /// Returns the text at a position and writes the range actually used back into nPosition and
    /// nLength, so a caller can mark or replace exactly that text. IL networks serve IL statements
    /// and operands; other networks serve operand text or comment, ST snippet lines, box types,
    /// network title, comment or label, and box tree operands. Anything else yields "" with length
    /// 0 at offset 0 of the element.
    /// </summary>
    public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
    {
      long nOffsetInPosition;
      short nOffsetInElement;

      PositionHelper.SplitPosition(nPosition,
          out nOffsetInPosition, out nOffsetInElement);

      long nObjId;      // high 4 byte
      long nElement;    // low 2 byte
      NWLElementPosition.Split(nOffsetInPosition, out nObjId, out nElement);

      INetwork itemNetwork = null;

      NWLItemFinder itemFinder = new NWLItemFinder(nObjId);
      NWLItemVisitor visit = new NWLItemVisitor(itemFinder);

      this.Accept(visit);

      if (itemFinder.Item != null)
      {
        // The assert runs only in debug builds; in release an index past the list would throw at
        // the indexer.
        System.Diagnostics.Debug.Assert((visit.CurrentNetwork < _networkList.Count));
        itemNetwork = _networkList[visit.CurrentNetwork];

        IOperand operand = itemFinder.Item as IOperand;

        if (itemNetwork != null)
        {
          INetworkWithIL ilNetwork = itemNetwork as INetworkWithIL;
          ISTSnippet stSnippet = itemFinder.Item as ISTSnippet;
          if (ilNetwork != null && ilNetwork.ILActive)
          {
            IILStatement ilStatement = itemFinder.Item as IILStatement;
            if (ilStatement != null)
            {
              // For an IL statement only operator and prefix are searched, so an offset counts
              // from the first character of the operator.
              string strResult = GetContentString(
                            ilStatement.Operator + ilStatement.PreFix,
                            ref nOffsetInElement, ref nLength, bWord);
              nPosition = PositionHelper.CombinePosition(nOffsetInPosition, nOffsetInElement);

              return strResult;
            }
            else if (operand != null)
            {
              for (int i = 0; i < ilNetwork.ILLineCount; i++)
              {
                IILStatement line = ilNetwork.GetILLine(i);
                // The first IL line whose operand id equals the item id supplies the postfix; when
                // no line matches, the method ends at the empty-result fallback.
                if (line.Operand.Id == nObjId)
                {
                  string strResult = GetContentString(
                                  operand.OperandExpr + line.PostFix,
                                  ref nOffsetInElement, ref nLength, bWord);

                  nPosition = PositionHelper.CombinePosition(
                                          nOffsetInPosition, nOffsetInElement);
                  return strResult;
                }
              }
            }
          }
          else
          {
            // we do not want the operand at the sending point of a jump 
            // or the operand at the receiving point of a return
            if (operand != null && nElement != 0x700000000000L &&
                    nElement != 0x800000000000L && nElement != 0x900000000000L
                    && operand.OperandExpr != null)
            {
              string strResult = GetContentString(operand.OperandExpr,
                                     ref nOffsetInElement, ref nLength, bWord);
              nPosition = PositionHelper.CombinePosition(nOffsetInPosition, nOffsetInElement);

              return strResult;
            }
            else if (operand != null && nElement == 0x700000000000L)
            {
              // comment operand
              string strResult = GetContentString(operand.Comment,
                             ref nOffsetInElement, ref nLength, bWord);
              nPosition = PositionHelper.CombinePosition(nOffsetInPosition, nOffsetInElement);

              return strResult;
            }
            else if (stSnippet != null)
            {
              // For an ST snippet the whole position is split again: its high part is taken as a
              // line id inside the snippet's text document, not as a network item id and element
              // kind.
              PositionHelper.SplitPosition(nPosition, out nObjId,
                  out nOffsetInElement);

              System.Diagnostics.Debug.Assert(stSnippet.Snippet.TextDocument != null);

              int nLine = stSnippet.Snippet.TextDocument.FindLineById(nObjId);
              if (nLine < 0)
              {
                return null;
              }

              try
              {
                // Four cases follow: length 0 with bWord returns the word at the column; length 0
                // without bWord returns the whole line; a positive length reads forward from the
                // column; a negative length reads the -nLength characters that end at the column.
                // Column 10 with length -3 reads 3 characters from line start plus 7.
                if (nLength == 0)
                {
                  if (bWord)
                  {
                    string stLine = stSnippet.Snippet.TextDocument.GetLineText(nLine);
                    // An empty line, or a column at or past its end, has no word to return.
                    if (string.IsNullOrEmpty(stLine) ||
                            nOffsetInElement >= stLine.Length)
                    {
                      return null;
                    }

                    int nStart = TextUtilities.FindWordStart(stLine,
                                    nOffsetInElement, null);
                    int nEnd = TextUtilities.FindWordEnd(stLine,
                                    nOffsetInElement + 1, null);

                    nPosition = PositionHelper.CombinePosition(nObjId, (short)nStart);
                    nLength = nEnd - nStart;

                    return stLine.Substring(nStart, nLength);
                  }

                  // The whole-line case moves the position to column 0 and sets the length to the
                  // line length so the range matches the returned text.
                  nPosition = PositionHelper.CombinePosition(nObjId, 0);
                  nLength = stSnippet.Snippet.TextDocument.GetLineLength(nLine);
                  return stSnippet.Snippet.TextDocument.GetLineText(nLine);
                }
                else if (nLength > 0)
                {
                  return stSnippet.Snippet.TextDocument.GetText(
                          stSnippet.Snippet.TextDocument.GetLineStartOffset(
                          nLine) + nOffsetInElement, nLength);
                }
                return stSnippet.Snippet.TextDocument.GetText(
                                stSnippet.Snippet.TextDocument.GetLineStartOffset(
                                nLine) + nOffsetInElement + nLength, -nLength);

              }
              catch
              {
                // Any exception from the text document, such as a range past the text, makes the
                // lookup give null.
                return null;
              }
            }
            else if (itemFinder.Item is IBoxTreeBox)
            {
              // call name element
              string strResult = GetContentString(((IBoxTreeBox)itemFinder.Item).BoxType,
                              ref nOffsetInElement, ref nLength, bWord);
              nPosition = PositionHelper.CombinePosition(nOffsetInPosition, nOffsetInElement);

              return strResult;
            }
            else if (itemFinder.Item is INetwork && nElement == NWLElementPosition.Network)
            {
              // title element of network
              string strResult = GetContentString(((INetwork)itemFinder.Item).Title,
                                      ref nOffsetInElement, ref nLength, bWord);
              nPosition = PositionHelper.CombinePosition(nOffsetInPosition, nOffsetInElement);

              return strResult;
            }
            else if (itemFinder.Item is INetwork && nElement == 0x700000000000L)
            {
              // comment element of network
              string strResult = GetContentString(((INetwork)itemFinder.Item).Comment,
                                      ref nOffsetInElement, ref nLength, bWord);
              nPosition = PositionHelper.CombinePosition(nOffsetInPosition, nOffsetInElement);

              return strResult;
            }
            else if (itemFinder.Item is INetwork && nElement == 0x200000000000L)
            {
              // label element of network
              string strResult = GetContentString(((INetwork)itemFinder.Item).Label,
                                      ref nOffsetInElement, ref nLength, bWord);
              nPosition = PositionHelper.CombinePosition(nOffsetInPosition, nOffsetInElement);

              return strResult;
            }
            else if (itemFinder.Item is IBoxTreeOperand)
            {
              string strResult = GetContentString(
                              ((IBoxTreeOperand)itemFinder.Item).Operand.OperandExpr,
                              ref nOffsetInElement, ref nLength, bWord);
              nPosition = PositionHelper.CombinePosition(nOffsetInPosition, nOffsetInElement);

              return strResult;
            }
          }
        }
      }

      // Reached when no item matched or no case applied; the position keeps the element but its
      // offset is reset to 0 with length 0.
      nLength = 0;
      nOffsetInElement = 0;
      nPosition = PositionHelper.CombinePosition(nOffsetInPosition, nOffsetInElement);
      return "";
    }

    /// <summary>
    /// Builds one VAR block with implicit declarations between "{implicit on}" and "{implicit
    /// off}", skipping commented-out networks, and returns null when nothing was declared. For
    /// example, split point x in an action named A adds an action attribute line with A and
    /// "{attribute 'hide'} x_A: __LAZY;". blFirstDecl is true until a header has been written, and
    /// decides both whether the header is inserted at the end and whether the footer is written.
    /// </summary>
    public string GetDeclarationSnippet()
    {
      LStringBuilder stVarDecl = new LStringBuilder();
      LList<string> operandLines = new LList<string>();

      bool blFirstDecl = true;

      string localActionName = ActionName;

      for (int i = 0; i < _networkList.Count; i++)
      {
        INetwork inw = _networkList[i];

        if (inw.OutCommented)
          continue;

        // Networks that do not implement INetworkWithIL add no declarations at all.
        INetworkWithIL ilNetwork = inw as INetworkWithIL;
        if (ilNetwork != null)
        {
          if (ilNetwork.ILActive)
          {
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
            {
              NWLImplicitVariablesGenerator undeclaredVariables = new NWLImplicitVariablesGenerator(ilNetwork, this);
              if (blFirstDecl)
              {
                stVarDecl.Append("VAR\r\n\t{implicit on}\r\n");
                blFirstDecl = false;
              }
              foreach (ImplicitVariable newVar in undeclaredVariables.Vars.List)
              {
                stVarDecl.Append("\t{attribute 'hide'} ");
                stVarDecl.Append(newVar.Name);
                stVarDecl.Append(": __LAZY;\r\n");
              }
            }
          }
          else
          {
            for (int j = 0; j < inw.NetworkItemCount; j++)
            {
              IOperand splitPoint = inw.GetSplitPoint(j);
              if (splitPoint != null)
              {
                bool blAlreadyDeclared = false;
                // Duplicates are found by comparing upper-cased names, so split points X and x
                // produce one declaration; the stored name has no action suffix.
                for (int k = 0; k < operandLines.Count; k++)
                {
                  if (operandLines[k].ToUpperInvariant() == splitPoint.OperandExpr.ToUpperInvariant())
                  {
                    blAlreadyDeclared = true;
                    break;
                  }
                }
                if (!blAlreadyDeclared)
                {
                  if (blFirstDecl)
                  {
                    stVarDecl.Append("VAR\r\n\t{implicit on}\r\n");
                  }

                  if (localActionName != null)
                  {
                    stVarDecl.AppendFormat("\t{{attribute 'action' := '{0}'}}\r\n",
                        localActionName);
                  }
                  stVarDecl.Append("\t{attribute 'hide'} ");
                  stVarDecl.Append(splitPoint.OperandExpr);
                  if (localActionName != null)
                  {
                    stVarDecl.Append("_");
                    stVarDecl.Append(localActionName);
                  }
                  stVarDecl.Append(": __LAZY;\r\n");

                  operandLines.Add(splitPoint.OperandExpr);
                  blFirstDecl = false;
                }
              }

              IBoxTree tree = inw.GetTree(j);
              if (tree != null)
              {
                NWLImplicitVariablesGenerator undeclaredVariables =
                          new NWLImplicitVariablesGenerator(tree, this);

                // The provider writes into the same builder and gets blFirstDecl by reference, so
                // it may write the header itself and clear the flag.
                NWLLanguageImplicitDeclarationProvider declarationProvider =
                    new NWLLanguageImplicitDeclarationProvider(
                        stVarDecl, tree, OwnerObject, ref blFirstDecl);
                if (declarationProvider.AttributeInstanceVarDeclared)
                {
                  _bInstanceVarAttributeDeclared = true;
                }
                // variables of type ANY are currently not implicitly declarable for language version before 3.3.2
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 2, 0))
                {
                  foreach (ImplicitVariable newVar in undeclaredVariables.Vars.List)
                  {
                    if (blFirstDecl && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
                    {
                      stVarDecl.Append("VAR\r\n\t{implicit on}\r\n");
                      blFirstDecl = false;
                    }

                    stVarDecl.Append("\t{attribute 'hide'} ");
                    stVarDecl.Append(newVar.Name);
                    stVarDecl.Append(": __LAZY;\r\n");
                  }
                }
              }
            }
          }
        }
      }

      // If lines were written but no header yet, the header is put at position 0 so every
      // declaration sits inside the block.
      if (blFirstDecl && stVarDecl.Length > 0)
      {
        stVarDecl.Insert(0, "VAR\r\n\t{implicit on}\r\n");
        blFirstDecl = false;
      }

      // The footer goes out only once a header exists, keeping VAR and END_VAR paired.
      if (!blFirstDecl)
      {
        stVarDecl.Append("\t{implicit off}\r\nEND_VAR");
      }

      // With no declarations, blFirstDecl is still true, no header or footer was added, and the
      // builder is empty.
      if (stVarDecl.Length == 0)
        return null;

      return stVarDecl.ToString();
    }

    public string GetImplementationSnippet()
    {
      LStringBuilder stImpl = new LStringBuilder();
      bool bInconsistencyReported = true;

      for (int i = 0; i < _networkList.Count; i++)
      {
        INetwork inw = _networkList[i];

        if (inw.OutCommented)
          continue;

        LStringBuilder sb = new LStringBuilder();

        if (!String.IsNullOrEmpty(inw.Label))
        {
          IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(
                  inw.Label, false, false, false, false);
          stImpl.Append(inw.Label);
          IToken token;
          // A colon is appended only when the scanner reads a keyword followed by a name from the
          // label text; otherwise the label is written as it is.
          if (scanner.GetNext(out token) == TokenType.Keyword)
          {
            if (scanner.GetNext(out token) == TokenType.Name)
            {
              stImpl.Append(":");
            }
          }
          stImpl.Append("\r\n");
        }

        INetworkWithIL currentNetworkWithIL = inw as INetworkWithIL;

        // Networks that are IL-active, or do not implement INetworkWithIL at all, take the else
        // branch, which casts them to Network.
        if (currentNetworkWithIL != null && !currentNetworkWithIL.ILActive)
        {
          for (int j = 0; j < inw.NetworkItemCount; ++j)
          {
            IBoxTree boxTree = inw.GetTree(j);

            if (boxTree != null)
            {
              NWLLanguageSnippetProvider snippet =
                  new NWLLanguageSnippetProvider(sb, boxTree, null, -1, this, false,
                  true, true, true, false, false);

              // The field accumulates across calls and is never reset, so an inconsistency found
              // earlier also makes this call write the error, once, at the first box tree it
              // reaches.
              _bInconsistent |= snippet.Inconsistent;

              if (_bInconsistent && bInconsistencyReported)
              {
                bInconsistencyReported = false;
                stImpl.Append("{p " + inw.Id + "}");

                stImpl.Append("{ error '" + string.Format(
                Strings.NWLErrInconsistencyDetected,
                Strings.RepairCommand_Name)
                + "'};\r\n");
              }
            }
          }
        }
        else
        {
          ((Network)inw).GetImplementationSnippetFromIL(sb, true, true);
        }

        if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0))
        {
          bool containsCode = Common.ContainsCode(sb.ToString());
          if (containsCode)
          {
            stImpl.Append("{bpdef ");
            stImpl.Append(inw.Id);
            stImpl.Append("}");
          }
          else
          {
            stImpl.Append("{nobp}");
          }
          stImpl.Append("{p ");
          stImpl.Append(inw.Id);
          stImpl.Append("}");
          stImpl.Append(sb);
          if (!containsCode)
          {
            stImpl.Append("{bp}");
          }
        }
        else
        {
          stImpl.Append("{nobp}");
          stImpl.Append("{p ");
          stImpl.Append(inw.Id);
          stImpl.Append("}");
          stImpl.Append("{bp}");
          stImpl.Append(sb);
        }
      }

      // The warning is shown at most once while AlreadySeen stays set, because
      // ShowCriticalSemanticsChangeMessage sets it.
      if (NWLSystemInterface.CriticalWarning &&
        !NWLSystemInterface.AlreadySeen && !NWLSystemInterface.CompilerVersionChangeover)
      {
        ShowCriticalSemanticsChangeMessage();
      }

      return stImpl.ToString();
    }

    public string NWLComment
    {
      get
      {
        return _stNWLComment;
      }
      set
      {
        _stNWLComment = value;
      }
    }

    public string DefaultViewMode
    {
      get
      {
        return _stDefaultViewMode;
      }
      set
      {
        _stDefaultViewMode = value;
      }
    }

    public INetwork[] NetworkList
    {
      // Returns a new array, so changing the array does not change the network list.
      get { return _networkList.ToArray(); }
    }

    /// <summary>
    /// Indexes outside the list give null instead of throwing; ReplaceNetwork uses this in its
    /// identity check.
    /// </summary>
    public INetwork GetNetwork(int i)
    {
      if ((i >= _networkList.Count) || (i < 0))
      {
        return null;
      }
      return _networkList[i];
    }

    /// <summary>
    /// While ids are valid, the new network's items get ids from the shared generator and its
    /// branch variables are renumbered before it joins the list. Networks added before an owner
    /// exists keep their ids until the OwnerObject setter runs. The event reports the last index,
    /// Count - 1 after the add.
    /// </summary>
    public void AppendNetwork(INetwork inw)
    {
      if (_bValidIds)
      {
        (inw as INetwork4).Accept(new NWLItemVisitor(new NWLItemIdAdder(_idGenerator)));
        UpdateBranchVarIds(inw);
      }

      _networkList.Add(inw);
      SetImplObjOfNetwork(inw, this);

      OnChanged(new NetworkEventArgs2(
          null, inw.Id, _networkList.Count - 1, NetworkOperation.Insert));
    }

    /// <summary>
    /// Same id handling as AppendNetwork; i must be between 0 and Count inclusive, or Insert
    /// throws.
    /// </summary>
    public void InsertNetwork(int i, INetwork inw)
    {
      if (_bValidIds)
      {
        (inw as INetwork4).Accept(new NWLItemVisitor(new NWLItemIdAdder(_idGenerator)));
        UpdateBranchVarIds(inw);
      }

      _networkList.Insert(i, inw);
      SetImplObjOfNetwork(inw, this);

      OnChanged(new NetworkEventArgs2(
          null, inw.Id, i, NetworkOperation.Insert));
    }

    /// <summary>
    /// Ids are added even when inw is already the network at i; only a different instance detaches
    /// the old network and links the new one. The Modify event is raised either way. i must be a
    /// valid index, because GetNetwork's null for an out-of-range index differs from inw and the
    /// indexer then throws.
    /// </summary>
    public void ReplaceNetwork(int i, INetwork inw)
    {
      if (_bValidIds)
      {
        (inw as INetwork4).Accept(new NWLItemVisitor(new NWLItemIdAdder(_idGenerator)));
        UpdateBranchVarIds(inw);
      }

      if (inw != GetNetwork(i))
      {
        SetImplObjOfNetwork(_networkList[i], null);
        _networkList[i] = inw;
        SetImplObjOfNetwork(inw, this);
      }
      OnChanged(new NetworkEventArgs2(
          null, inw.Id, i, NetworkOperation.Modify));
    }

    public void RemoveNetwork(int i)
    {
      // The id is read before removal so the event can still report it; an invalid index throws
      // here.
      long networkId = _networkList[i].Id;
      SetImplObjOfNetwork(_networkList[i], null);
      _networkList.RemoveAt(i);
      OnChanged(new NetworkEventArgs2(null, networkId, i,
          NetworkOperation.Remove));
    }

    public int GetNextBranchCounter()
    {
      // The counter is recomputed from the current networks on every call, and the stored field
      // just mirrors the latest result.
      NWLItemNextBranchFinder nextBranchVisitor = new NWLItemNextBranchFinder();
      Accept(new NWLItemVisitor(nextBranchVisitor));
      _nBranchCounter = nextBranchVisitor.NextBranchCounter;

      return nextBranchVisitor.NextBranchCounter;
    }

    public event NetworkEventHandler Changed;

    internal virtual void OnChanged(NetworkEventArgs2 e)
    {
      // With no subscribers the change is dropped; subscribers receive this instance as the
      // sender.
      if (Changed != null)
      {
        Changed(this, e);
      }
    }

    public int IndexOf(INetwork inw)
    {
      return _networkList.IndexOf(inw);
    }

    /// <summary>
    /// Collects branch references from the box trees of non-IL networks, grouped by an int key, and
    /// gives each group the next free branch number in enumeration order. With a next counter of 4
    /// and two groups, the first group's demuxes all get 4 and the second group's get 5. The
    /// network is not yet in the list when the add, insert and replace methods call this, so
    /// GetNextBranchCounter counts only the networks already present.
    /// </summary>
    void UpdateBranchVarIds(INetwork inw)
    {
      LDictionary<int, LList<long>> references = new LDictionary<int, LList<long>>();

      if ((inw as INetworkWithIL) == null || (!((INetworkWithIL)inw).ILActive))
      {
        for (int j = 0; j < inw.NetworkItemCount; j++)
        {
          IBoxTree tree = inw.GetTree(j);
          if (tree != null)
          {
            tree.Visit(new NWLBranchReferenceFinder(references));
          }
        }
      }

      // Every collected id must resolve in inw to an IBoxTreeDemux, because the loop casts the
      // result without a check.
      int nextBranchCounter = GetNextBranchCounter();
      foreach (KeyValuePair<int, LList<long>> kvp in references)
      {
        foreach (long id in kvp.Value)
        {
          (inw.GetItemById(id) as IBoxTreeDemux).VarId = nextBranchCounter;
        }
        ++nextBranchCounter;
      }
    }

    internal string ActionName
    {
      get
      {
        // Only an owner whose type implements IActionObject has an action name; any other owner,
        // or no owner, gives null, and split-point variables then get no suffix.
        if (_ownerObject != null && typeof(IActionObject).IsAssignableFrom(_ownerObject.GetType()))
          return _ownerObject.MetaObject.Name;
        return null;
      }
    }

    public string SignatureAttributes
    {
      get
      {
        // Empty until a declaration snippet pass has reported the instance variable attribute.
        string attributes = string.Empty;
        if (_bInstanceVarAttributeDeclared)
        {
          attributes += "{attribute 'instancevar'}";
        }
        return attributes;
      }
    }

    #region IConsistent Members

    public bool IsConsistent
    {
      // Reports false once any GetImplementationSnippet call has found an inconsistency, since the
      // flag is never cleared.
      get { return !_bInconsistent; }
    }

    #endregion

    #region INWLItem Members

    public void Accept(INWLItemVisitor visitor)
    {
      // Only hands this instance to the visitor; how far the walk goes depends on the visitor.
      visitor.Visit(this);
    }

    #endregion

    #region IStructuredLanguageModelSnippetProvider Members
    /// <summary>
    /// kind is always Unknown and name always empty on return. A builder that is not an
    /// ILanguageModelBuilder5 gives null, and a null builder throws. The provider walks this object
    /// with the owner and no snippet parameters, and can set the instance variable attribute flag
    /// that SignatureAttributes reads.
    /// </summary>
    public ISequenceStatement GetStructuredDeclarationSnippet(
              ILanguageModelBuilder builder, out Operator kind, out string name)
    {
      if (builder == null)
        throw new ArgumentNullException("builder");

      kind = Operator.Unknown;
      name = string.Empty;

      if (builder == null)
        throw new ArgumentNullException("builder");
      ILanguageModelBuilder5 builder5 = builder as ILanguageModelBuilder5;
      if (builder5 == null)
        return null;
      NWLStructuredDeclarationSnippetProvider provider = new NWLStructuredDeclarationSnippetProvider(
              builder5, _ownerObject, SnippetParams.None);
      Accept(provider);

      if (provider.AttributeInstanceVarDeclared)
      {
        _bInstanceVarAttributeDeclared = true;
      }
      return provider.Result;
    }

    /// <summary>
    /// The project version is looked up by the owner's project handle and shows "&lt;???&gt;" when
    /// there is no owner or no recorded version. AlreadySeen is set before the prompt is shown, so
    /// the warning appears once.
    /// </summary>
    private void ShowCriticalSemanticsChangeMessage()
    {
      Version version = null;
      string projectVersion = "<???>";
      if (_ownerObject != null)
      {
        int projectHandle = _ownerObject.MetaObject.ProjectHandle;
        if (NWLSystemInterface.ProjectVersions.TryGetValue(projectHandle, out version))
          projectVersion = version.ToString();
      }
      string compilerVersion = APEnvironment.CompilerVersionMgr.CompilerVersionToUse().ToString();
      string warnMessage = string.Format(
          Strings.NWLWarnSemanticsChange,
          compilerVersion, projectVersion);
      NWLSystemInterface.AlreadySeen = true;
      Common.ShowPrompt(warnMessage, PromptChoice.OK, PromptResult.Unknown, "NWLWarnSemanticsChange");

    }

    /// <summary>
    /// Mirrors the declaration variant: a null builder throws, a builder that is not an
    /// ILanguageModelBuilder5 gives null, and the warning check from GetImplementationSnippet runs
    /// after the provider has walked this object.
    /// </summary>
    public ISequenceStatement GetStructuredImplementationSnippet(ILanguageModelBuilder builder)
    {
      if (builder == null)
        throw new ArgumentNullException("builder");
      ILanguageModelBuilder5 builder5 = builder as ILanguageModelBuilder5;
      if (builder5 == null)
        return null;
      NWLStructuredImplementationSnippetProvider provider = new NWLStructuredImplementationSnippetProvider(
              builder5, _ownerObject, SnippetParams.None);
      Accept(provider);

      if (NWLSystemInterface.CriticalWarning && !NWLSystemInterface.AlreadySeen && !NWLSystemInterface.CompilerVersionChangeover)
      {
        ShowCriticalSemanticsChangeMessage();
      }

      return provider.Result;

    }
    #endregion

    #region IFindReplace2 Members

    /// <summary>
    /// The network item part of the position is compared with network ids directly, without
    /// splitting it into item id and element; the first matching network's text blocks are
    /// returned, and no match gives an empty array.
    /// </summary>
    public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
    {
      long nOffsetInPosition;
      short nOffsetInElement;
      PositionHelper.SplitPosition(nPosition, out nOffsetInPosition, out nOffsetInElement);

      LList<SearchableTextBlock> list = new LList<SearchableTextBlock>();

      foreach (INetwork nw in _networkList)
      {
        if (nw.Id == nOffsetInPosition)
        {
          INetwork4 networkVisit = nw as INetwork4;
          NWLTextItemCollector textVisitor = new NWLTextItemCollector();
          networkVisit.Accept(new NWLItemVisitor(textVisitor));
          return textVisitor.Result;
        }
      }
      return list.ToArray();
    }

    public SearchableTextBlock[] GetSearchableTextBlocks()
    {
      // Collects searchable text from the whole object rather than one network.
      NWLTextItemCollector itemVisitor = new NWLTextItemCollector();
      Accept(new NWLItemVisitor(itemVisitor));
      SearchableTextBlock[] colItems = itemVisitor.Result;

      return colItems;
    }

    /// <summary>
    /// Finds the item by id and edits the text the element kind picks, in this order: operand
    /// expression, operand comment, box type, IL operator, network title, comment or label, then an
    /// ST snippet line. For example, OperandExpr "Motor1" with offset 5, length 1 and replacement
    /// "2" becomes "Motor2". The offset and length must lie inside the text, since Remove throws
    /// otherwise.
    /// </summary>
    public void Replace(long nPosition, int nLength, string stReplacement)
    {
      long nOffsetInPosition;
      short nOffsetInElement;

      PositionHelper.SplitPosition(nPosition, out nOffsetInPosition,
          out nOffsetInElement);

      long nObjId;      // high 4 byte
      long nElement;    // low 2 byte
      NWLElementPosition.Split(nOffsetInPosition, out nObjId, out nElement);

      NWLItemFinder itemFinder = new NWLItemFinder(nObjId);
      Accept(new NWLItemVisitor(itemFinder));

      IOperand operand = itemFinder.Item as IOperand;

      if (operand != null && nElement == NWLElementPosition.Full)
      {
        if (operand.OperandExpr != null)
        {
          string stOperand = operand.OperandExpr;
          stOperand = stOperand.Remove(nOffsetInElement, nLength);
          operand.OperandExpr = stOperand.Insert(nOffsetInElement, stReplacement);
          return;
        }
      }
      else if (operand != null && nElement == 0x700000000000L)
      {
        string stComment = operand.Comment;
        stComment = stComment.Remove(nOffsetInElement, nLength);
        operand.Comment = stComment.Insert(nOffsetInElement, stReplacement);
        return;
      }

      IBoxTreeBox box = itemFinder.Item as IBoxTreeBox;
      if (box != null)
      {
        string stBox = box.BoxType;
        stBox = stBox.Remove(nOffsetInElement, nLength);
        box.BoxType = stBox.Insert(nOffsetInElement, stReplacement);
        return;
      }

      IILStatement il = itemFinder.Item as IILStatement;
      if (il != null)
      {
        string stIL = il.Operator;
        stIL = stIL.Remove(nOffsetInElement, nLength);
        il.Operator = stIL.Insert(nOffsetInElement, stReplacement);
        return;
      }

      INetwork network = itemFinder.Item as INetwork;
      if (network != null)
      {
        if (nElement == NWLElementPosition.Network)
        {
          string stTitle = network.Title;
          stTitle = stTitle.Remove(nOffsetInElement, nLength);
          network.Title = stTitle.Insert(nOffsetInElement, stReplacement);
          return;
        }
        else if (nElement == 0x700000000000L)
        {
          string stComment = network.Comment;
          stComment = stComment.Remove(nOffsetInElement, nLength);
          network.Comment = stComment.Insert(nOffsetInElement, stReplacement);
          return;
        }
        else if (nElement == 0x200000000000L)
        {
          string stLabel = network.Label;
          stLabel = stLabel.Remove(nOffsetInElement, nLength);
          network.Label = stLabel.Insert(nOffsetInElement, stReplacement);
          return;
        }
      }

      ISTSnippet snippet = itemFinder.Item as ISTSnippet;
      if (snippet != null)
      {
        long nLineObjId;
        short nCol;

        // As in GetContentString, a snippet position is split again into a line id and a column.
        PositionHelper.SplitPosition(nPosition, out nLineObjId, out nCol);

        int nLine = snippet.Snippet.TextDocument.FindLineById(nLineObjId);
        if (nLine >= 0)
        {
          // The removal and insertion share one document offset, line start plus column, so the
          // replacement lands where the removed text began; a line id not found leaves the text
          // unchanged.
          int nStOfs = snippet.Snippet.TextDocument.GetLineStartOffset(nLine) + nCol;
          snippet.Snippet.TextDocument.Remove(nStOfs, nLength);
          snippet.Snippet.TextDocument.Insert(nStOfs, stReplacement);
        }

      }
    }

    #endregion
    #region ISupportRefactoring Members

    public bool Supports(Type operation)
    {
      // IsAssignableFrom also accepts types derived from these four operation types.
      if (typeof(IRefactoringRenameOperation).IsAssignableFrom(operation) ||
              typeof(IRefactoringAddVariableOperation).IsAssignableFrom(operation) ||
              typeof(IRefactoringRemoveVariableOperation).IsAssignableFrom(operation) ||
              typeof(IRefactoringReorderVariablesOperation).IsAssignableFrom(operation))
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Runs the refactoring that the cross references carry (a rename, a variable added, removed,
    /// or the variables reordered) over the networks; true when it changed them.
    /// </summary>
    public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences)
    {
      // The references split by position id are shared with whichever refactorer is created; with
      // no owner the empty Guid is passed as owner.
      IDictionary<long, ICrossRefCollection> dict = crossReferences.SplitByPositionId();
      Guid guidOwner = _ownerObject != null ? _ownerObject.MetaObject.ObjectGuid : Guid.Empty;
      foreach (ICrossReferenceNode node in crossReferences)
      {
        IRefactoringOperation operation = crossReferences.GetOperationFor(node);
        AbstractNWLRefactorer refactorer = null;
        if (operation is IRefactoringRenameOperation)
          refactorer = new NWLRefactorRenamer(dict, _idGenerator);
        else if (operation is IRefactoringAddVariableOperation)
          refactorer = new NWLRefactorAddVariable(dict, guidOwner, _idGenerator);
        else if (operation is IRefactoringRemoveVariableOperation)
          refactorer = new NWLRefactorRemoveVariable(dict, guidOwner, _idGenerator);
        else if (operation is IRefactoringReorderVariablesOperation)
          refactorer = new NWLRefactorReorderVariables(dict, guidOwner);
        // Only the first node whose operation is one of the four kinds decides: its refactorer
        // runs over the whole object and its result is returned, so later nodes are not looked at.
        if (refactorer != null)
          return refactorer.Perform(this, refactoringEvent);
      }
      return false;
    }

    #endregion

    #region ISupportLocalization Members

    public System.Collections.Generic.IList<ILocalizableText> GetLocalizableTexts(LocalizationEventArgs args)
    {
      // Without a localization manager the list comes back empty. Otherwise texts from the
      // translation visitor are added through a position check under the owner's object guid,
      // which needs OwnerObject to be set, and then the texts of every ST snippet document follow.
      LList<ILocalizableText> result = new LList<ILocalizableText>();
      if (APEnvironment.LocalizationManagerOrNull != null)
      {
        NWLTranslationVisitor visitor = new NWLTranslationVisitor(args);
        Accept(visitor);
        ILocalizableText text = null;
        foreach (string s in visitor.Result)
        {
          text = Common.TranslationHelper.CreateText(s);
          Common.TranslationHelper.AddToResultWithPositionCheck(args, this.OwnerObject.MetaObject.ObjectGuid, text, (int)TranslationProvider.ST, result);
        }
        // -1 is passed as the id to look for; only the STSnippets list the collector gathers is
        // used here.
        NWLSTSnippetCollector stVisitor = new NWLSTSnippetCollector(-1);
        NWLItemVisitor nwlVisitor = new NWLItemVisitor(stVisitor);

        this.Accept(nwlVisitor);

        foreach (ISTSnippet snippet in stVisitor.STSnippets)
        {
          result.AddRange(APEnvironment.LocalizationManagerOrNull.Helper.GetLocalizableTextsFromTextDocument(args, this.OwnerObject.MetaObject.ObjectGuid, snippet.Snippet.TextDocument));
        }
      }
      return result;
    }

    #endregion
  }
}
