/*
 * Reacts to edits of text cells in a CFC graphical editor. The new text is written through an
 * undoable action, and the element that owns the text is inspected. For inputs, outputs and box
 * instances a type name or known statements is worked out, other element kinds go to their own
 * change handlers, the affected connections are recolored, and auto-declare can then run. All of
 * this runs inside one compound action on Host, so it undoes as one step.
 * HandleInstanceTextChanged syncs box parameters from signatures, and HandleTimer drives hover
 * detection and color refresh on each timer tick. Defining DEBUG here keeps this file's
 * Debug.Assert calls compiled in every build configuration.
 */
#define DEBUG

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
    internal partial class GfxEdAdapter : ICFCViewModel, IDisposable
    {
        /// <summary>
        /// Entry point for a finished text edit. It stops at once when Host refuses modification.
        /// Otherwise it applies the text, then branches on the type GUID of the owning element to
        /// fill baseType or knownStatements, or to call a type-specific handler. It recolors
        /// connections touching the element, and for input, output and instance texts it may call
        /// the auto-declare service.
        /// </summary>
        internal void OnTextCellTextChanged(
            [NotNull] object sender,
            [NotNull] GfxCellTextChangedEventArgs e)
        {
            // The finally block always ends the compound action, so it stays balanced on every
            // early return and on an exception.
            // Fill the associated text field of this cell
            if (!this.Host.AttemptToModify())
            {
                // This return happens before BeginCompoundAction, so no compound action is open.
                return;
            }

            // In case an action is performed by calling OnTextCellTextChanged, AddParameter etc. through this method,
            // we want these actions to be treated as one single action and, therefore, to go together into the undo queue.
            this.Host.BeginCompoundAction();
            try
            {
                // The sender must be a CFCTextCell, because its ItemId is dereferenced right away
                // and the assert only checks this in debug runs.
                var cell = sender as CFCTextCell;
                Debug.Assert(cell != null);

                // The cell's item id must resolve to an ICFCText that sits in an owning list,
                // since the owner of that list decides which branch runs below.
                var text = this.Host.ImplementationObject.Find(cell.ItemId) as ICFCText;
                Debug.Assert(text != null);
                Debug.Assert(text.OwningList != null);

                // The text change is performed first, inside the open compound action, so the
                // derived changes below land in the same undo step.
                this.Host.PerformAction(
                    new ChangeTextAction(this.Host, text.Id, e.NewText, true /*adaptView*/),
                    true,
                    false,
                    true);

                // Only texts owned by an element get type inference, handler dispatch and
                // recoloring; for any other owner the method ends after the text change.
                if (text.OwningList.Owner is ICFCElement)
                {
                    var element = (ICFCElement)text.OwningList.Owner;
                    // bIsInputOrOutput gates the auto-declare step at the end. baseType carries a
                    // type name, and knownStatements carries source text from which the service
                    // can infer a type.
                    var bIsInputOrOutput = false;
                    string knownStatements = null;
                    string baseType = null;

                    #region input / output

                    // An input element feeds its single output pin at index 0 into other items, so
                    // the type is taken from the pin at the far end of the first connection that
                    // starts at that pin.
                    if (TypeGuidAttribute.FromObject(element).Guid == APEnvironment.CFCInputElementTypeGuid)
                    {
                        bIsInputOrOutput = true;

                        var outPin = element.Outputs != null && element.Outputs.Count > 0 ? element.Outputs[0] as ICFCPin : null;
                        Debug.Assert(outPin != null);

                        ICFCPin connectedPin = null;
                        if (this.Host.ImplementationObject.Items != null)
                        {
                            foreach (ICFCItem item in this.Host.ImplementationObject.Items)
                            {
                                var connection = item as ICFCConnection;
                                // Pins are compared by reference identity, and the loop stops at
                                // the first matching connection.
                                if (connection != null && (object)connection.SourcePin == (object)outPin)
                                {
                                    connectedPin = connection.DestinationPin;
                                    break;
                                }
                            }
                        }

                        if (connectedPin != null)
                        {
                            // A type name from the precompile context wins when one is available.
                            // A qualified-only type gets its namespace prefix, for example
                            // namespace "Lib" and type "T" give "Lib.T".
                            var preCompileContext = Common.GetPrecompileContext(this.Host.ProjectHandle, this.Host.ObjectGuid);
                            var itemInfo = preCompileContext == null ? null : Common.GetItemInfoForPin(preCompileContext, connectedPin, this.Host.ObjectGuid, this.Host.ProjectHandle);
                            baseType = itemInfo == null || itemInfo.Type == null ? null : itemInfo.Type.ToString();
                            if (baseType != null && itemInfo.Namespace != null && itemInfo.QualifiedOnly)
                            {
                                baseType = itemInfo.Namespace + "." + baseType;
                            }
                        }

                        // Fallback when no type could be resolved: look at the item that owns the
                        // connected pin.
                        if (baseType == null)
                        {
                            ICFCItem5 connectee = (connectedPin != null && connectedPin.OwningList != null)
                                                  ? connectedPin.OwningList.Owner as ICFCItem5
                                                  : null;
                            if (connectee == null)
                            {
                                // nothing connected to the input
                                knownStatements = null;
                            }
                            else
                            {
                                // something is connected to the input
                                ICFCText connectedPinTextCell = Common.GetTextForPin(connectedPin);
                                // The EN pin of a box with EN/ENO is matched case-insensitively
                                // and forces BOOL, without looking at any statements.
                                if ((connectee is ICFCElement) && ((ICFCElement)connectee).HasEnEno
                                    && connectedPinTextCell != null && connectedPinTextCell.Text.Equals("EN", StringComparison.OrdinalIgnoreCase))
                                {
                                    baseType = "BOOL";
                                }
                                else
                                {
                                    // Otherwise the connected item's error-free statements become
                                    // the source for type inference.
                                    knownStatements = (connectee == null)
                                                      ? null
                                                      : ((ICFCItem3)connectee).StatementsNoErrors;
                                }
                            }
                        }

                        // The parameter base type is normalised here on every input path,
                        // including when baseType is still null.
                        baseType = Common.GetParamsBaseType(baseType);
                    }
                    else if (TypeGuidAttribute.FromObject(element).Guid == APEnvironment.CFCOutputElementTypeGuid)
                    {
                        // Mirror of the input case: the output element's first input pin is traced
                        // back through the connection that ends at it, to the pin that drives it.
                        bIsInputOrOutput = true;

                        var inPin = element.Inputs != null && element.Inputs.Count > 0 ? element.Inputs[0] as ICFCPin : null;
                        Debug.Assert(inPin != null);

                        ICFCPin connectedPin = null;
                        if (this.Host.ImplementationObject.Items != null)
                        {
                            foreach (ICFCItem item in this.Host.ImplementationObject.Items)
                            {
                                var connection = item as ICFCConnection;
                                if (connection != null && (object)connection.DestinationPin == (object)inPin)
                                {
                                    connectedPin = connection.SourcePin;
                                    break;
                                }
                            }
                        }

                        if (connectedPin != null)
                        {
                            var preCompileContext = Common.GetPrecompileContext(this.Host.ProjectHandle, this.Host.ObjectGuid);
                            var itemInfo = preCompileContext == null ? null : Common.GetItemInfoForPin(preCompileContext, connectedPin, this.Host.ObjectGuid, this.Host.ProjectHandle);
                            baseType = itemInfo == null || itemInfo.Type == null ? null : itemInfo.Type.ToString();
                            if (baseType != null && itemInfo.Namespace != null && itemInfo.QualifiedOnly)
                            {
                                baseType = itemInfo.Namespace + "." + baseType;
                            }
                        }

                        if (baseType == null)
                        {
                            ICFCItem3 connectee = (connectedPin != null && connectedPin.OwningList != null)
                                                  ? connectedPin.OwningList.Owner as ICFCItem3
                                                  : null;
                            // With nothing upstream, only the output element's own statements are
                            // offered for inference.
                            if (connectee == null)
                            {
                                // nothing connected to the output
                                var sb = new LStringBuilder();

                                if (element != null)
                                {
                                    sb.AppendLine(((ICFCItem3)element).StatementsNoErrors);
                                }

                                knownStatements = sb.ToString();
                            }
                            else
                            {
                                // something is connected to the input
                                ICFCText connectedPinTextCell = Common.GetTextForPin(connectedPin);
                                // An ENO source pin on an element with EN/ENO is always BOOL.
                                if ((connectee is ICFCElement) && ((ICFCElement)connectee).HasEnEno
                                    && connectedPinTextCell != null && connectedPinTextCell.Text.Equals("ENO", StringComparison.OrdinalIgnoreCase))
                                {
                                    baseType = "BOOL";
                                }
                                else
                                {
                                    // The upstream item's statements come first and the output
                                    // element's second, each appended as its own line, so both
                                    // reach the service as one block.
                                    var sb = new LStringBuilder();

                                    if (connectee != null)
                                    {
                                        sb.AppendLine(connectee.StatementsNoErrors);
                                    }

                                    if (element != null)
                                    {
                                        sb.AppendLine(((ICFCItem3)element).StatementsNoErrors);
                                    }

                                    knownStatements = sb.ToString();
                                }
                            }
                        }
                    }

                    #endregion input / output
                    #region call

                    else if (TypeGuidAttribute.FromObject(element).Guid == APEnvironment.CFCBoxElementTypeGuid)
                    {
                        // Box texts are laid out as one text per input, then one per output, then
                        // two trailing texts. With 2 inputs and 1 output, index 3 is treated as
                        // the type text and index 4 as the instance text.
                        if ((object)text == (object)element.Texts[element.Inputs.Count + element.Outputs.Count])
                        {
                            // Type
                            this.HandleBoxTypeChanged(element.Id, false);
                        }
                        else if ((object)text == (object)element.Texts[element.Inputs.Count + element.Outputs.Count + 1])
                        {
                            // Only the instance text of a box turns on auto-declare; a type change
                            // is handled entirely by HandleBoxTypeChanged.
                            bIsInputOrOutput = true;

                            // Instance
                            switch (element.KindOfCall)
                            {
                                case KindOfCall.FunctionCall:
                                case KindOfCall.ProgramCall:
                                case KindOfCall.MethodCall:
                                case KindOfCall.OperatorCall:
                                case KindOfCall.ActionCall:
                                    // For these call kinds the type text names a callable, so the
                                    // instance's type is taken from the prefix that GetTypePrefix
                                    // finds.
                                    baseType = ((ICFCText)element.Texts[element.Inputs.Count + element.Outputs.Count]).Text;

                                    // Try to retrieve the signature (library entry or whatever)
                                    string opParentName = Common.GetTypePrefix(baseType, this.Host.ObjectGuid);
                                    // take just the first part w/o INDICES. (e.g. it.i[0] -> it.i)
                                    if (!string.IsNullOrEmpty(opParentName))
                                    {
                                        baseType = opParentName;
                                    }
                                    else
                                    {
                                        // Without a prefix, the last dotted segment is dropped:
                                        // "a.b.c" becomes "a.b", and text with no dot is kept
                                        // whole.
                                        int lastDot = baseType.LastIndexOf('.');
                                        if (lastDot >= 0)
                                        {
                                            baseType = baseType.Substring(0, lastDot);
                                        }
                                    }
                                    break;
                                // For every other kind of call, the type text is used unchanged as
                                // baseType.
                                default:
                                    // the instance is of the box type itself
                                    baseType = ((ICFCText)element.Texts[element.Inputs.Count + element.Outputs.Count]).Text;
                                    break;
                            }
                        }
                        else
                        {
                            // Any other text of a box counts as an input text only when its index
                            // lies in the input range; output texts trigger nothing here.
                            int index = element.Texts.IndexOf(text);
                            if (index >= 0 && index < element.Inputs.Count)
                            {
                                this.HandleInputTextChanged(element.Id);
                            }
                        }
                    }

                    #endregion call

                    else if (TypeGuidAttribute.FromObject(element).Guid == APEnvironment.CFCComposerElementTypeGuid) //"Composer"
                    {
                        // On a composer the type text directly follows the input texts, at index
                        // Inputs.Count.
                        if ((object)text == (object)element.Texts[element.Inputs.Count])
                        {
                            // Type
                            this.HandleComposerTypeChanged(element.Id);
                        }
                    }
                    else if (TypeGuidAttribute.FromObject(element).Guid == APEnvironment.CFCSelectorElementTypeGuid) //"Selector"
                    {
                        // On a selector the type text is the first text.
                        if ((object)text == (object)element.Texts[0])
                        {
                            // Type
                            this.HandleSelectorTypeChanged(element.Id);
                        }
                    }
                    else if (TypeGuidAttribute.FromObject(element).Guid == APEnvironment.CFCSourceConnectionMarkTypeGuid) //"SourceConnectionMark"
                    {
                        // The old text is passed along, together with the element id.
                        if ((object)text == (object)element.Texts[0]) //Text
                        {
                            // Type
                            this.HandleSourceConnectionMarkChanged(element.Id, e.OldText);
                        }
                    }
                    else if (TypeGuidAttribute.FromObject(element).Guid == APEnvironment.CFCSinkConnectionMarkTypeGuid) //"SinkConnectionMark"
                    {
                        if ((object)text == (object)element.Texts[0]) //Text
                        {
                            // Type
                            this.HandleSinkConnectionMarkChanged(element.Id, e.OldText);
                        }
                    }

                    // Every edit on an element recolors the connections attached to it, plus the
                    // connections touched by the extra rule below.
                    if (element != null)
                    {
                        LList<ICFCConnection> connections = new LList<ICFCConnection>(
                                Common.GetAssociatedConnections(this.Host.ImplementationObject, element)
                            );

                        // If an associated connection mark is changed, the position of the element will change.
                        // So we have to recompute the connections which have this connection mark as endpoint!
                        LList<ICFCConnection> conAssociatedConnections = new LList<ICFCConnection>();
                        foreach (var connection in connections)
                        {
                            // A connection counts here only when its destination pin belongs to an
                            // element whose type GUID marks it as a source connection mark.
                            if ((connection.DestinationPin != null)
                                && (connection.DestinationPin.OwningList != null)
                                && (connection.DestinationPin.OwningList.Owner != null)
                                && (connection.DestinationPin.OwningList.Owner is ICFCElement)
                                && (TypeGuidAttribute.FromObject(connection.DestinationPin.OwningList.Owner).Guid == APEnvironment.CFCSourceConnectionMarkTypeGuid)
                                )
                            { // connection to source connect mark...
                                var scm = connection.DestinationPin.OwningList.Owner as ICFCElement;
                                // Sink marks are looked up by the source mark's text at index 0,
                                // and all connections of each matching sink element are collected
                                // as well.
                                var scms = Common.GetSinkConnectionMarks(this.Host.ImplementationObject, ((ICFCText)scm.Texts[0]).Text);
                                foreach (var obj in scms)
                                {
                                    if (obj is ICFCElement)
                                    {
                                        conAssociatedConnections.AddRange(
                                                Common.GetAssociatedConnections(this.Host.ImplementationObject, (ICFCElement)obj)
                                            );
                                    }
                                }
                            }
                        }
                        // The merged list is not de-duplicated before it is handed to the color
                        // refresh.
                        connections.AddRange(conAssociatedConnections);

                        // Lazy (but convenient) update all colors
                        this.RefillConnectionColorTable(connections, true);
                    }

                    // Text that is not a variable expression replaces whatever knownStatements the
                    // branches above set, so the literal text itself is what gets inferred from.
                    var isVariableExpression = Common.IsVariableExpression(text.Text);
                    if (!isVariableExpression)
                    {
                        knownStatements = text.Text;
                    }

                    // Auto-declare runs only for input, output or box-instance texts, and only
                    // while the smart-coding option is on.
                    if (bIsInputOrOutput && SmartCodingOptionsHelper.EnableAutoDeclare)
                    {
                        var adS = APEnvironment.CreateAutoDeclareService();
                        Debug.Assert(adS != null);

                        // Initial call without knownType.
                        IAutoDeclare[] adResults;
                        // First pass, with no type known. The statements, or the text itself when
                        // they are empty, get the "{implicit on}" prefix, and the text is passed
                        // as knownName only when it is a variable expression. The early return
                        // skips the later passes.
                        if (baseType == null)
                        {
                            // Make it explicitly clear that the following is an expression and not a type name
                            if (string.IsNullOrEmpty(knownStatements))
                            {
                                knownStatements = text.Text;
                            }
                            knownStatements = "{implicit on}" + knownStatements;

                            // Determine type
                            adResults = adS.Invoke2(this.Host.ProjectHandle, this.Host.ObjectGuid, knownStatements, safe: false, knownType: null, knownName: isVariableExpression ? text.Text : null);
                            this.RefactorTextFromAutoDeclare(text, adResults);
                            return;
                        }

                        // Second pass, taken when the cell holds prepared auto text whose name
                        // still equals the editor's LastAutoName: the instance is declared with
                        // the now-known type.
                        if (adS != null && cell is CFCSynEdTextCell && ((CFCSynEdTextCell)cell).AutoTextPrepared && this.Host is CFCEditor && ((CFCEditor)this.Host).LastAutoName == text.Text)
                        {
                            // Second time - with type - autodeclare
                            adResults = adS.Invoke2(this.Host.ProjectHandle, this.Host.ObjectGuid, text.Text, safe: false, knownType: baseType, knownName: null);

                            if (adResults == null && element != null)
                            {
                                // autoDeclareResult == null, if an error dialog is displayed
                                this.ChangeInstanceTextOfBox(element.Id, "???", true, true);
                            }
                            else if (adResults.Length == 1 && adResults[0].Name != ((CFCEditor)this.Host).LastAutoName)
                            {
                                // A single result with a different name renames the box instance.
                                // Clearing LastAutoName and AutoTextPrepared afterwards keeps the
                                // next edit from taking this pass again.
                                this.ChangeInstanceTextOfBox(element.Id, adResults[0].Name, true, true);
                            }
                            ((CFCEditor)this.Host).LastAutoName = string.Empty;
                            ((CFCSynEdTextCell)cell).AutoTextPrepared = false;
                            return;
                        }

                        // Ordinary pass with a known type. Any renames the service reports are
                        // written back into the text.
                        adResults = adS.Invoke2(this.Host.ProjectHandle, this.Host.ObjectGuid, text.Text, safe: false, knownType: baseType, knownName: isVariableExpression ? text.Text : null);
                        this.RefactorTextFromAutoDeclare(text, adResults);
                    }
                }
            }
            finally
            {
                this.Host.EndCompoundAction();
            }
        }

        /// <summary>
        /// With null results nothing happens. Otherwise each IAutoDeclare5 result that has an
        /// OriginalName rewrites whole-word matches in turn, each working on the output of the one
        /// before. One ChangeTextAction then writes the result, even if nothing changed. Example:
        /// "x + xy", with OriginalName "x" and Name "x1", gives "x1 + xy". The evaluator lambda
        /// inserts Name literally, so a "$" in it is not read as a group reference.
        /// </summary>
        private void RefactorTextFromAutoDeclare([NotNull] ICFCText text, [ReadOnlyList(true)] IAutoDeclare[] adResults)
        {
            if (adResults != null)
            {
                var newText = text.Text;
                foreach (var item in adResults)
                {
                    if (item is IAutoDeclare5 && !string.IsNullOrEmpty(((IAutoDeclare5)item).OriginalName))
                    {
                        // Only whole identifiers equal to the original name are replaced.
                        newText = Regex.Replace(newText, @"\b" + Regex.Escape(((IAutoDeclare5)item).OriginalName) + @"\b", m => item.Name);
                    }
                }

                this.Host.PerformAction(
                    new ChangeTextAction(this.Host, text.Id, newText, true /*adaptView*/),
                    true,
                    false,
                    true);
            }

        }

        // New instance name was set
        internal void HandleInstanceTextChanged(long boxId)
        {
            // Two element texts are used here. The text at Inputs.Count+Outputs.Count is searched
            // for signatures in step 2, and the text after it is matched against variable names in
            // step 1. Any exception in either step is caught and discarded, so the method always
            // returns normally.
            var element = this.Host.ImplementationObject.Find(boxId) as ICFCElement;
            Debug.Assert(element != null);

            var instanceName = ((ICFCText)element.Texts[element.Inputs.Count + element.Outputs.Count]).Text;
            var boxName = ((ICFCText)element.Texts[element.Inputs.Count + element.Outputs.Count + 1]).Text;

            // 1. Sync parameters from struct initialization
            try
            {
                // Step 1 runs only when that text is non-empty and the element already has
                // parameters to update.
                if (!string.IsNullOrEmpty(boxName) && element.Parameters != null && element.Parameters.Count > 0)
                {
                    // The edited object's own signature is searched for variables whose original
                    // name equals that text, ignoring case.
                    ISignature signature = Common.GetPrecompileContext(this.Host.ProjectHandle, this.Host.ObjectGuid).GetSignature(this.Host.ObjectGuid);
                    Debug.Assert(signature != null);

                    foreach (var variable in signature.All)
                    {
                        if (variable.OrgName.Equals(boxName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (variable.Initial is IStructureInitialization)
                            {
                                var structInit = variable.Initial as IStructureInitialization;
                                if (structInit.CompoInits != null && structInit.CompoInits.Length != 0)
                                {
                                    // Each component assignment of a structure initializer is
                                    // matched, by its left-hand side and ignoring case, to a
                                    // user-originated parameter, and its right-hand side becomes
                                    // that parameter's value. For example, (Gain := 5) sets
                                    // parameter Gain to "5".
                                    foreach (var assignment in structInit.CompoInits)
                                    {
                                        var parameter = element.Parameters
                                            .OfType<ICFCParameter2>()
                                            .FirstOrDefault(p => p.Origin == ParameterOrigin.UserOriginated && p.Identifier.Equals(((IExprement)assignment.LValue).ToString(), StringComparison.InvariantCultureIgnoreCase));

                                        if (parameter != null && assignment.RValue != null)
                                        {
                                            // Each change asks Host for permission on its own, and
                                            // no compound action is opened in this method.
                                            if (this.Host.AttemptToModify())
                                            {
                                                this.Host.PerformAction(
                                                    new ChangeParameterAction(this.Host, parameter, ((IExprement)assignment.RValue).ToString(), false /* don't bypass TheMethodObject's ActionSorter in case of LightCFCEditor */),
                                                    false, false, true);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // 2. Check if parameters are overriden in signature

                // The non-relative signature will also be returned by FindSignature
                var signatures = Common.FindSignaturesByName(this.Host.ProjectHandle, this.Host.ObjectGuid, instanceName, true /* only overridden params*/);

                Debug.Assert(signatures != null);

                // Only the first signature found is used.
                if (signatures.Any())
                {
                    var signature = signatures.First();
                    for (int i = signature.AllInputs.Length - 1; i >= 0; i--)
                    {
                        // Only inputs of a Blockop signature that carry the "input_constant"
                        // attribute become parameters.
                        if (signature.POUType == Operator.Blockop && signature.AllInputs[i].HasAttribute("input_constant"))
                        {
                            var param = Common.GetParameterFromSignature(boxName, signature.AllInputs[i]);
                            if (param != null)
                            {
                                var existingParam = element.Parameters
                                       .OfType<ICFCParameter2>()
                                       .FirstOrDefault(p => p.Origin == ParameterOrigin.UserOriginated && p.Identifier.Equals(param.Identifier, StringComparison.InvariantCultureIgnoreCase));

                                // A missing user-originated parameter is added. An existing one
                                // has Category, Unit, Min, Max and Description assigned directly
                                // on the parameter object rather than through PerformAction.
                                if (existingParam == null)
                                {
                                    if (this.Host.AttemptToModify())
                                    {
                                        this.AddParameter(boxId, param, false, false);
                                    }
                                }
                                else
                                {
                                    // Bug #27119: Block-Parameter-Properties immer einstellen durch Instanznamenänderung
                                    existingParam.Category = param.Category;
                                    existingParam.Unit = param.Unit;
                                    existingParam.Min = param.Min;
                                    existingParam.Max = param.Max;
                                    existingParam.Description = param.Description;
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Called on each timer tick. A pointer that stays put starts a hover timer, and hover
        /// processing runs once after 2,500,000 ticks, which is 250 ms, and only while the window
        /// is in front. Any movement restarts the timer and re-arms hover. After a scroll in an
        /// editable view, once COLOR_TABLE_RECREATION_TIMESPAN has passed, every tick repaints and
        /// sets the color-refresh flag, which is cleared on all other paths.
        /// </summary>
        internal void HandleTimer()
        {
            DateTime ticks;
            if (_currentHoverPosition == _currentMousePosition)
            {
                if (!_hovered && _windowInFront)
                {
                    ticks = DateTime.Now;
                    if (ticks.Ticks - _hoverStartTicks >= 2500000)
                    {
                        this.ProcessMouseHover();
                        _hovered = true;
                    }
                }
            }
            else
            {
                // A new position becomes the reference point, and the hover wait starts again from
                // now.
                _currentHoverPosition = _currentMousePosition;

                ticks = DateTime.Now;
                this._hoverStartTicks = ticks.Ticks;
                this._hovered = false;
            }

            this.Control.RectangleToCanvas(this.Control.Bounds);

            if (_scrollTime.HasValue && !this.ReadOnly)
            {
                DateTime now = DateTime.Now;
                // The result is nullable because _scrollTime is nullable; the HasValue check above
                // ensures it holds a value here.
                TimeSpan? timeSpan = (now - _scrollTime);
                if (timeSpan > COLOR_TABLE_RECREATION_TIMESPAN)
                {
                    this.Control.Repaint();
                    _bRefreshColors = true;
                    return;
                }
            }
            _bRefreshColors = false;
        }

        /// <summary>
        /// Moves a point by half a grid cell on both axes, using integer division: with gridSize
        /// 16, (10,20) becomes (18,28), and an odd size such as 15 moves it by 7.
        /// </summary>
        private Point MakeCenterPoint(Point pt, int gridSize)
        {
            return new Point(
                        pt.X + (gridSize / 2),
                        pt.Y + (gridSize / 2)
                            );
        }
    }
}
