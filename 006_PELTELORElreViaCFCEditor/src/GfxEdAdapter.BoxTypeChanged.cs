/*
 * Reshapes a CFC box after its type text changes, and marks pins that overlap.
 * HandleBoxTypeChanged reads the new type, decides whether it is a jump, an operator or a call to
 * a function, function block, method, program or interface, and sets the kind of call. It then
 * rebuilds the input and output pins from the callee's declared variables, turns function-block
 * input constants into box parameters, and may propose an instance name. All of these changes run
 * inside one adapter update and one host compound action, so a single Undo takes them back
 * together, and any text edit is started only after both have ended. CheckOverlappingPins runs two
 * visitors over the implementation object and sets or clears a flag on the pin cells they return,
 * so that overlapping pins are drawn as if they were connected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CFCObject;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.UI;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Host;

using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.AutoDeclare;

namespace PELTELOR.ElreVia.CFCEditor
{
    #region GfxEdAdapter

    internal partial class GfxEdAdapter : ICFCViewModel, IDisposable
    {
        #region Selection

        /// <summary>
        /// after the box type has been changed, update the pin list of the box, and type the instance if it is a call to a FB
        /// </summary>
        private void HandleBoxTypeChanged(long boxId, bool bResetPins = false)
        {
            // Holds the id of the instance text cell that should go into edit mode. It stays null
            // unless a new instance name was proposed, and it is used only in the finally block,
            // after the update and the compound action have ended.
            long? posTextToEdit;
            posTextToEdit = null;
            try
            {
                // The update and compound action opened here are always closed in the finally
                // block, including on the early returns for jumps and operators. In CFCEditor the
                // compound collects every recorded change to pins, texts and the kind of call, so
                // one Undo reverts the whole type change. A nested call only joins an outer
                // compound that is already open.
                BeginUpdate(true);
                this.Host.BeginCompoundAction();

                ICFCElement boxElement = this.Host.ImplementationObject.Find(boxId) as ICFCElement;
                Debug.Assert(boxElement != null);
                // The box's texts hold one text per input pin, then one per output pin, then the
                // type text, then the instance text. With 2 inputs and 1 output, the type is
                // Texts[3] and the instance is Texts[4]. The same offsets locate pin names further
                // down.
                string stBoxType = ((ICFCText)boxElement.Texts[boxElement.Inputs.Count + boxElement.Outputs.Count]).Text;
                string stBoxInstance = ((ICFCText)boxElement.Texts[boxElement.Inputs.Count + boxElement.Outputs.Count + 1]).Text;

                //clear the pins and pin lines of the existing box
                this.ClearParameters(boxId, true, true, true);

                //type is an operator
                if (Common.GetOperator(stBoxType) == Operator.JMP && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
                {
                    //set the new kind of call
                    this.SetKindOfCall(boxId, KindOfCall.Goto, true);
                    // A jump box keeps only its EN/ENO pins. With EnEno set, input and output 0
                    // stay; without it, every pin goes. Pins are removed from the end so the
                    // indexes of the pins still present do not shift.
                    while (boxElement.Inputs.Count > (boxElement.EnEno ? 1 : 0))
                    {
                        this.RemoveInputFromComplexElement(boxId, boxElement.Inputs.Count - 1, true);
                    }
                    while (boxElement.Outputs.Count > (boxElement.EnEno ? 1 : 0))
                    {
                        this.RemoveOutputFromComplexElement(boxId, boxElement.Outputs.Count - 1, true);
                    }

                    // The text loops start after index 0 when EnEno is set, so the EN and ENO
                    // texts are never cleared. The type loop below covers every remaining input,
                    // including EN.
                    for (int i = (boxElement.EnEno ? 1 : 0); i < boxElement.Inputs.Count; i++)
                    {
                        this.ChangeInputTextOfComplexElement(boxId, i, string.Empty, false, true);
                    }
                    for (int i = (boxElement.EnEno ? 1 : 0); i < boxElement.Outputs.Count; i++)
                    {
                        this.ChangeOutputTextOfComplexElement(boxId, i, string.Empty, false, true);
                    }
                    for (int i = 0; i < boxElement.Inputs.Count; i++)
                    {
                        this.MaybeChangeInputTypeOfComplexElement(boxId, i, false, true, false);
                    }

                    // A jump has no instance, so its instance text is emptied. This return still
                    // runs the finally block.
                    this.ChangeInstanceTextOfBox(boxId, string.Empty, false, true);
                    return;
                }

                // For any other operator, the pin counts are clamped between the operator's
                // minimum and maximum, with each bound raised by one when EN/ENO takes index 0.
                // Example: Min 2, Max 4, EnEno set and 6 inputs; inputs are removed from the end
                // until 5 remain.
                if (Common.GetOperator(stBoxType) != Operator.none)
                {
                    //set the new kind of call
                    this.SetKindOfCall(boxId, KindOfCall.OperatorCall, true);

                    while (boxElement.Inputs.Count > boxElement.MaxInputPinCount + (boxElement.EnEno ? 1 : 0))
                    {
                        this.RemoveInputFromComplexElement(boxId, boxElement.Inputs.Count - 1, true);
                    }
                    while (boxElement.Inputs.Count < boxElement.MinInputPinCount + (boxElement.EnEno ? 1 : 0))
                    {
                        // Each missing pin is appended at the current end, so every pass adds one
                        // pin until the minimum is reached.
                        this.AddInputToComplexElement(boxId, boxElement.Inputs.Count, false, true, false);
                    }
                    while (boxElement.Outputs.Count > boxElement.MaxOutputPinCount + (boxElement.EnEno ? 1 : 0))
                    {
                        this.RemoveOutputFromComplexElement(boxId, boxElement.Outputs.Count - 1, true);
                    }
                    while (boxElement.Outputs.Count < boxElement.MinOutputPinCount + (boxElement.EnEno ? 1 : 0))
                    {
                        this.AddOutputToComplexElement(boxId, boxElement.Outputs.Count, true);
                    }

                    // Operator pins carry no names, so every non-EN input and output text is
                    // emptied and each input goes through the type update. The instance text is
                    // then cleared, because operators take no instance.
                    for (int i = (boxElement.EnEno ? 1 : 0); i < boxElement.Inputs.Count; i++)
                    {
                        this.ChangeInputTextOfComplexElement(boxId, i, string.Empty, false, true);
                    }
                    for (int i = (boxElement.EnEno ? 1 : 0); i < boxElement.Outputs.Count; i++)
                    {
                        this.ChangeOutputTextOfComplexElement(boxId, i, string.Empty, false, true);
                    }
                    for (int i = 0; i < boxElement.Inputs.Count; i++)
                    {
                        this.MaybeChangeInputTypeOfComplexElement(boxId, i, false, true, false);
                    }

                    this.ChangeInstanceTextOfBox(boxId, string.Empty, false, true);

                    return;
                }

                //type is a function or method
                IEnumerable<ISignature2> signs = Common.FindSignaturesByName(this.Host.ProjectHandle, this.Host.ObjectGuid, stBoxType, true);//also get the part ones
                // If no signature matches the name, the whole block below is skipped. The box then
                // keeps only what ClearParameters left, and its kind of call is not changed.
                Debug.Assert(signs != null);

                bool bSetBoxInstance = false;
                if (signs.Any())
                {
                    ISignature2 sign = signs.First();//functions can only have one signature in the current object
                    
                    // signFont is the signature whose variables become the pins. For a method it
                    // is replaced by the signature of the method's parent object (found through
                    // ParentObjectGuid), so the pins and the kind-of-call decision follow that
                    // POU.
                    ISignature2 signFont = sign;
                    if (sign.POUType == Operator.Method)
                    {
                        IPreCompileContext cpmPou;
                        signFont = Common.FindSignature(sign.ParentObjectGuid, out cpmPou, false);
                        Debug.Assert((signFont != null));
                    }

                    // bAllowExtensibleInputs is read only at the end, where it decides whether the
                    // box gets an instance name. bCallPouImplements makes the pin rebuild strip
                    // the box down to EN/ENO instead of building pins from a declaration.
                    bool bAllowExtensibleInputs = false;
                    bool bCallPouImplements = false;
                    switch (sign.POUType)
                    {
                        case Operator.Method:
                            IPreCompileContext cpm;
                            ISignature signThis = Common.FindSignature(this.Host.ObjectGuid, out cpm, false);
                            // The kind is taken from the parent's POU type in two cases: when pins
                            // are being reset, or when the method's parent is neither the edited
                            // object nor the edited object's parent (a null signThis counts as no
                            // match). Otherwise the method belongs to the edited object or to its
                            // parent, and the box becomes a plain MethodCall with no pins beyond
                            // EN/ENO.
                            if (bResetPins || (signFont.ObjectGuid != this.Host.ObjectGuid && (signThis == null || (signThis.ParentObjectGuid != signFont.ObjectGuid))))
                            {
                                switch (signFont.POUType)
                                {
                                    // Only a method of an FB parent keeps the instance-name flag.
                                    // Interface methods and methods of any other parent get no
                                    // instance.
                                    case Operator.Interface:
                                        this.SetKindOfCall(boxId, KindOfCall.InterfaceMethodCall, true);
                                        bAllowExtensibleInputs = false;
                                        break;
                                    case Operator.FB:
                                        this.SetKindOfCall(boxId, KindOfCall.FBMethodCall, true);
                                        bAllowExtensibleInputs = true;
                                        break;
                                    default:
                                        this.SetKindOfCall(boxId, KindOfCall.LocalMethodCall, true);
                                        bAllowExtensibleInputs = false;
                                        break;
                                }
                            }
                            else
                            {
                                //in this case, it is not possible to rebuild the pins of the call because the declaration 
                                //is included in all possible choices.
                                this.SetKindOfCall(boxId, KindOfCall.MethodCall, true);
                                bAllowExtensibleInputs = false;
                                bCallPouImplements = true;
                            }
                            break;
                        // A function gets no instance name, while an FB call does.
                        case Operator.FUN:
                            this.SetKindOfCall(boxId, KindOfCall.FunctionCall, true);
                            bAllowExtensibleInputs = false;
                            break;
                        case Operator.FB:
                            this.SetKindOfCall(boxId, KindOfCall.FBCall, true);
                            bAllowExtensibleInputs = true;
                            break;
                        case Operator.Program:
                            bAllowExtensibleInputs = true;
                            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
                            {
                                // Every name match in this branch uses the upper-cased type text.
                                string stBoxTypeUp = stBoxType.ToUpperInvariant();
                                bool bIsProgramCall = false;
                                bool thisPouIsCallTarget = false;
                                bool stBoxTypeDefinesSameName = false;
                                bool calleeWithinCalle = false;
                                ISignature2 pouSignTarget = null;
                                ISignature signCallContainerParent = null;
                                // Three signatures are compared below. pouSignCallTarget is the
                                // program's parent, signCallContainer is the edited object, and
                                // signCallContainerParent is the edited object's parent. Together
                                // they tell whether the program belongs to the edited object, to
                                // its parent, or to neither.
                                ISignature pouSignCallTarget = Common.FindSignature(sign.ParentObjectGuid, out cpm, false);
                                System.Diagnostics.Debug.Assert(pouSignCallTarget != null);
                                ISignature signCallContainer = Common.FindSignature(this.Host.ObjectGuid, out cpm, false);
                                if(signCallContainer != null)
                                {
                                    signCallContainerParent = Common.FindSignature(signCallContainer.ParentObjectGuid, out cpm, false);
                                }

                                // Inside an FB, a type written as the FB name, a dot and a program
                                // name sets stBoxTypeDefinesSameName when the part after the dot
                                // resolves first to the same program as sign. Example: in FB MYFB,
                                // the text MYFB.PRG is looked up as PRG.
                                if (signCallContainer != null && signCallContainer.POUType == Operator.FB)
                                {
                                    //check if the type name starts with the name of the calling container
                                    if (stBoxTypeUp.Contains(signCallContainer.Name + "."))
                                    {
                                        // Replace removes every occurrence of the prefix, not only
                                        // a leading one.
                                        string stProgName = stBoxTypeUp.Replace(signCallContainer.Name + ".", "");

                                        IEnumerable<ISignature2> signsProg = Common.FindSignaturesByName(this.Host.ProjectHandle, this.Host.ObjectGuid, stProgName, false);
                                        System.Diagnostics.Debug.Assert(signsProg != null);
                                        //This will be true if the box that is being changed names the type of the callee
                                        if (signsProg.Any() && signsProg.First().ObjectGuid == sign.ObjectGuid)
                                        {
                                            stBoxTypeDefinesSameName = true;
                                        }
                                    }
                                    //Search the base of the calling container in case of inheritance
                                    ISignature? signCallContainerBase = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetBaseSignature(signCallContainer as ISignature2);
                                    // When the FB has a base, the box counts as a program call if
                                    // one of the signatures found for the type name has that base
                                    // as its parent. pouSignTarget keeps that signature so it can
                                    // replace signFont later.
                                    if (signCallContainerBase != null)
                                    {
                                        //Find a program with the given name
                                        IEnumerable<ISignature2> signsCallContainerBase = Common.FindSignaturesByName(this.Host.ProjectHandle, signCallContainerBase.ObjectGuid, stBoxTypeUp, true);
                                        if ((signsCallContainerBase != null) && signsCallContainerBase.Any())
                                        {
                                            // The search inside the base only decides whether this
                                            // loop runs. The match itself comes from the
                                            // signatures found earlier for the type name.
                                            foreach (var signCurr in signs)
                                            {
                                                if (signCurr.ParentObjectGuid == signCallContainerBase.ObjectGuid)
                                                {
                                                    bIsProgramCall = true;
                                                    pouSignTarget = signCurr;
                                                    break;
                                                }
                                            }
                                        }
                                        // A type prefixed with the base FB's name is also accepted
                                        // as naming the program explicitly.
                                        IsTypeSpecified(stBoxTypeUp, signCallContainerBase, signs, sign, ref stBoxTypeDefinesSameName);
                                    }
                                }
                                else if (signCallContainer != null && signCallContainer.POUType == Operator.Program)
                                {
                                    // Inside a program, the accepted prefix is the name of the
                                    // program's parent.
                                    IsTypeSpecified(stBoxTypeUp, pouSignCallTarget, signs, sign, ref stBoxTypeDefinesSameName);
                                }

                                thisPouIsCallTarget = (pouSignCallTarget.ObjectGuid == this.Host.ObjectGuid);
                                calleeWithinCalle = (signCallContainerParent != null) && (pouSignCallTarget != null) && (signCallContainerParent.ObjectGuid == pouSignCallTarget.ObjectGuid);

                                // The checks run in priority order. An explicitly prefixed type
                                // gets CallEnableAndName. A program of the edited object, or one
                                // found through the base, gets ProgramLibraryCallEnableOnly. In
                                // the two single cases bSetBoxInstance later writes a single space
                                // as the instance instead of a proposed name. A program sharing
                                // the edited object's parent also gets EnableOnly, but without an
                                // instance. Everything else gets CallEnableAndName.
                                if (stBoxTypeDefinesSameName)
                                {
                                    this.SetKindOfCall(boxId, KindOfCall.CallEnableAndName, true);
                                }
                                else if (bIsProgramCall && thisPouIsCallTarget)
                                {
                                    this.SetKindOfCall(boxId, KindOfCall.ProgramLibraryCallEnableOnly, true);
                                }
                                else if (thisPouIsCallTarget)
                                {
                                    bSetBoxInstance = true;
                                    this.SetKindOfCall(boxId, KindOfCall.ProgramLibraryCallEnableOnly, true);
                                }
                                else if (bIsProgramCall)
                                {
                                    bSetBoxInstance = true;
                                    this.SetKindOfCall(boxId, KindOfCall.ProgramLibraryCallEnableOnly, true);
                                    // Pins are then built from the program signature found through
                                    // the base rather than from the parent of the first match.
                                    signFont = pouSignTarget;
                                }
                                else if (calleeWithinCalle)
                                {
                                    // Clearing the flag means the instance text is emptied at the
                                    // end instead of being named.
                                    bAllowExtensibleInputs = false;
                                    this.SetKindOfCall(boxId, KindOfCall.ProgramLibraryCallEnableOnly, true);
                                }
                                else
                                {
                                    this.SetKindOfCall(boxId, KindOfCall.CallEnableAndName, true);
                                }
                            }
                            else
                            {
                                this.SetKindOfCall(boxId, KindOfCall.CallEnableAndName, true);
                                bAllowExtensibleInputs = true;
                            }
                            break;
                        case Operator.Interface:
                            this.SetKindOfCall(boxId, KindOfCall.InterfaceCall, true);
                            bAllowExtensibleInputs = false;
                            break;
                        // OpReturn sets no kind of call; it raises only a debug failure, and the
                        // pin rebuild below still runs with signFont.
                        case Operator.OpReturn:
                            Debug.Fail("Not implemented yet.");
                            bAllowExtensibleInputs = false;
                            break;
                        default:
                            this.SetKindOfCall(boxId, KindOfCall.LocalMethodCall, true);
                            bAllowExtensibleInputs = false;
                            break;
                    }

                    //create the inputs and outputs of the FB, FN, or method
                    LList<IVariable>? inputVarsList = null;
                    // inputVarsList stays null when bCallPouImplements is set. This makes the
                    // input-constant pass further down walk signFont.AllInputs instead.
                    if (bCallPouImplements)
                    {
                        //delete all pins of the old box except EN/ENO
                        while (boxElement.Inputs.Count > (boxElement.EnEno ? 1 : 0))
                        {
                            this.RemoveInputFromComplexElement(boxId, boxElement.Inputs.Count - 1, true);
                        }
                        while (boxElement.Outputs.Count > (boxElement.EnEno ? 1 : 0))
                        {
                            this.RemoveOutputFromComplexElement(boxId, boxElement.Outputs.Count - 1, true);
                        }
                    }
                    else
                    {
                        // Every dictionary compares names without regard to case, so pin texts
                        // typed in any case still match. After the passes below, newInputVarsDict
                        // holds exactly the inputs that still need a pin, while the two lists keep
                        // the declaration order used to place new pins.
                        LDictionary<string, IVariable> newInputVarsDict = new(CaseInsensitiveEqualityComparer.Singleton);
                        LDictionary<string, IVariable> newExtensInputVarsDict = new(1, CaseInsensitiveEqualityComparer.Singleton);
                        LDictionary<string, IVariable> newInputsInPouAndOutputVarsDict = new(CaseInsensitiveEqualityComparer.Singleton);
                        LDictionary<string, IVariable> newOutputVarsDict = new(CaseInsensitiveEqualityComparer.Singleton);
                        inputVarsList = new LList<IVariable>();
                        LList<IVariable> outputVarsList = new LList<IVariable>();

                        // Each variable of signFont is sorted by its flags into inputs, in-outs
                        // and outputs. Hidden variables, and any variable with none of these
                        // flags, get no pin.
                        IVariable2[] inVarsOfPouList = Common.LMM4_GetAllVariables(signFont, true);

                        Debug.Assert(inVarsOfPouList != null);
                        foreach (IVariable2 variable in inVarsOfPouList)
                        {
                            //exclude variables which are labeled with 'hidden' no matter where they are defined
                            if (Common.IsHidden(variable))
                            {
                                continue;
                            }
                            //place all variables in one of the dictionaries or lists depending on their usage in the called POU
                            if (variable.GetFlag(VarFlag.C2_Input))
                            {
                                // An any-length-array input of a function or program becomes a
                                // repeated, extensible pin. The repeat count is the minimal-number
                                // attribute, else the default-number attribute, else 1. Example: a
                                // minimal number of 3 puts the variable into inputVarsList three
                                // times under a single dictionary key, so three pins with the same
                                // name are added.
                                if ((signFont.POUType == Operator.FUN || signFont.POUType == Operator.Program) && variable.HasFlag(VarFlag.AnyLengthArray1))
                                {
                                    this.SetExtensibleInputs(boxId, true, true);

                                    //determine a min and default number
                                    int nRequiredLength = 1;
                                    newExtensInputVarsDict[variable.OrgName] = variable;

                                    //find the minimum number of variables that can be passed on at the same time
                                    if (!(variable.HasAttribute(Common.ST_MINIMAL_NUMBER)
                                          && int.TryParse(variable.GetAttributeValue(Common.ST_MINIMAL_NUMBER), out nRequiredLength)))
                                    {
                                        //there is no minimal attribute, take the default, if that is not given either, take '1'
                                        if (variable.HasAttribute(Common.ST_DEFAULT_NUMBER))
                                        {
                                            int.TryParse(variable.GetAttributeValue(Common.ST_DEFAULT_NUMBER), out nRequiredLength);
                                        }
                                    }
                                    //add all required input variables to newly added ones
                                    for (int i = 0; i < nRequiredLength; i++)
                                    {
                                        //These variables can be used several times. Therefore, the name is not unique!
                                        newInputVarsDict[variable.OrgName] = variable;
                                        inputVarsList.Add(variable);
                                    }
                                    continue;
                                }
                                // In an FB, inputs flagged Value go into a separate dictionary and
                                // not into the list, so this rebuild gives them no pin.
                                if ((signFont.POUType != Operator.FB) || (!variable.GetFlag(VarFlag.Value)))
                                {
                                    newInputVarsDict[variable.OrgName] = variable;
                                    inputVarsList.Add(variable);
                                }
                                else
                                {
                                    newInputsInPouAndOutputVarsDict[variable.OrgName] = variable;
                                }
                            }
                            else if (variable.GetFlag(VarFlag.C2_InOut))
                            {
                                newInputVarsDict[variable.OrgName] = variable;
                                inputVarsList.Add(variable);
                            }
                            else if (variable.GetFlag(VarFlag.C2_Output))
                            {
                                newOutputVarsDict[variable.OrgName] = variable;
                                outputVarsList.Add(variable);
                            }
                        }

                        //only remove or change type of standard parameters.
                        for (int i = boxElement.Inputs.Count - 1; i >= (boxElement.EnEno ? 1 : 0); i--)
                        {
                            // Existing inputs are visited from the last one down to the first
                            // non-EN pin, so removals never shift indexes not yet visited. An
                            // input's name text sits at the pin's own index. A matched pin is
                            // retyped and its name dropped from newInputVarsDict; an unmatched pin
                            // is removed.
                            string name = ((ICFCText)boxElement.Texts[i]).Text;
                            if (newExtensInputVarsDict.ContainsKey(name))
                            {
                                IVariable par = newExtensInputVarsDict[name];
                                this.MaybeChangeInputTypeOfComplexElement(boxId, i, par.GetFlag(VarFlag.C2_InOut), true, true);
                                // Once the box already has a pin with an extensible name, no
                                // further copies of it are added. Every existing pin with that
                                // name still matches, because the extensible dictionary keeps the
                                // name.
                                newInputVarsDict.Remove(name);
                            }
                            else if (newInputVarsDict.ContainsKey(name))
                            {
                                IVariable par = newInputVarsDict[name];
                                this.MaybeChangeInputTypeOfComplexElement(boxId, i, par.GetFlag(VarFlag.C2_InOut), true, false);
                                newInputVarsDict.Remove(name);
                            }
                            else
                            {
                                //param not found, remove it
                                this.RemoveInputFromComplexElement(boxId, i, true);
                            }
                        }

                        //add new input parameters
                        LList<string> knownVariablesForUpdatePins = new LList<string>();

                        // Names still to be added that the refactoring's old signature also had
                        // are collected here, so they get no new pin. RefactoringUpdatePinsContext
                        // is null outside such an update, and then nothing is collected.
                        foreach (KeyValuePair<string, IVariable> kvp in newInputVarsDict)
                        {
                            //RefactoringUpdatePinsContext might be null. In this case, it is not about resetting pins 
                            //due to a refactoring operation
                            if ((RefactoringUpdatePinsContext != null) &&
                                (RefactoringUpdatePinsContext.OldSignature != null) &&
                                RefactoringUpdatePinsContext.OldSignature.AllInputs.Any(p => p.OrgName.Equals(kvp.Key, StringComparison.InvariantCultureIgnoreCase)))
                            {
                                knownVariablesForUpdatePins.Add(kvp.Key);
                            }
                        }

                        // j counts every entry of inputVarsList, including entries that are
                        // skipped or already present, so each new pin lands at its declaration
                        // position. Example: A, B and C declared with only B on the box; A is
                        // inserted at 0, B is skipped at 1, C is inserted at 2, each shifted by
                        // one when EN is present.
                        int j = 0;
                        foreach (IVariable variable in inputVarsList)
                        {
                            //dont reset the pin position if it was known for updatePins
                            if (knownVariablesForUpdatePins.Any(p => p.Equals(variable.OrgName, StringComparison.InvariantCultureIgnoreCase)))
                            {
                                continue;
                            }

                            if (newInputVarsDict.ContainsKey(variable.OrgName))
                            {
                                // The last argument marks the pin as extensible when its name came
                                // from an any-length array.
                                this.AddInputToComplexElement(boxId, j + (boxElement.EnEno ? 1 : 0), variable.GetFlag(VarFlag.C2_InOut), true, newExtensInputVarsDict.ContainsKey(variable.OrgName));
                                this.ChangeInputTextOfComplexElement(boxId, j + (boxElement.EnEno ? 1 : 0), variable.OrgName, true, true);
                            }
                            ++j;
                        }

                        //add new output parameters
                        j = 0;
                        // Output names follow the inputs at Texts[Inputs.Count + i]. Walking
                        // backwards, a matching output only drops its name from the dictionary,
                        // since outputs need no retyping; an output with no match is removed.
                        for (int i = boxElement.Outputs.Count - 1; i >= (boxElement.EnEno ? 1 : 0); i--)
                        {
                            string name = ((ICFCText)boxElement.Texts[boxElement.Inputs.Count + i]).Text;
                            if (newOutputVarsDict.ContainsKey(name))
                            {
                                //do nothing, output is already defined correctly
                                newOutputVarsDict.Remove(name);
                            }
                            else
                            {
                                //param not found, just remove it
                                this.RemoveOutputFromComplexElement(boxId, i, true);
                            }
                        }

                        // Outputs skip names that the refactoring's old signature listed among its
                        // Outputs.
                        knownVariablesForUpdatePins = new LList<string>();

                        foreach (KeyValuePair<string, IVariable> kvp in newOutputVarsDict)
                        {
                            if ((RefactoringUpdatePinsContext != null) &&
                                (RefactoringUpdatePinsContext.OldSignature != null) &&
                                RefactoringUpdatePinsContext.OldSignature.Outputs.Any(p => p.OrgName.Equals(kvp.Key, StringComparison.InvariantCultureIgnoreCase)))
                            {
                                knownVariablesForUpdatePins.Add(kvp.Key);
                            }
                        }

                        foreach (IVariable variable in outputVarsList)
                        {
                            if (knownVariablesForUpdatePins.Any(p => p.Equals(variable.OrgName, StringComparison.InvariantCultureIgnoreCase)) == true)
                            {
                                continue;
                            }
                            if (newOutputVarsDict.ContainsKey(variable.OrgName))
                            {

                                // Output positions follow the output declaration order in the same
                                // way that j does for inputs.
                                this.AddOutputToComplexElement(boxId, j + (boxElement.EnEno ? 1 : 0), true);
                                this.ChangeOutputTextOfComplexElement(boxId, j + (boxElement.EnEno ? 1 : 0), variable.OrgName, true, true);
                            }
                            ++j;
                        }
                    }

                    // These are the inputs in declaration order with repeats included, or all
                    // inputs of signFont when the box was only stripped to EN/ENO.
                    IVariable[] variables = (inputVarsList is not null) ? inputVarsList.ToArray() : signFont.AllInputs;
                    // For an FB, each input carrying the input_constant attribute is turned into a
                    // box parameter, and the input at the same index is removed. Walking backwards
                    // keeps the lower indexes in place while higher ones are removed.
                    for (int i = variables.Length - 1; i >= 0; i--)
                    {
                        //remove all input-constants, they are converted to box parameters.
                        if (signFont.POUType == Operator.FB && variables[i].HasAttribute("input_constant"))
                        {
                            ICFCParameter2 parameter = Common.GetParameterFromSignature(null, variables[i]);
                            Debug.Assert(parameter != null);
                            if (parameter != null)
                            {
                                this.AddParameter(boxId, parameter, false, true);
                                this.RemoveInputFromComplexElement(boxId, i, true);
                            }
                        }
                    }

                    // An instance name is proposed only under three conditions: the flag is set,
                    // the host is a CFCEditor, and the object is not excluded from the build. A
                    // non-blank instance text already on the box is kept as it is.
                    if (bAllowExtensibleInputs && this.Host is CFCEditor && !((CFCEditor)this.Host).IsExcludedFromBuild)
                    {
                        //no insance name found, so take a new one.
                        if (string.IsNullOrWhiteSpace(stBoxInstance))
                        {
                            //take next instance name.
                            string stNewName = "???";
                            // ??? stays as the name when FB auto naming is off. With
                            // bSetBoxInstance set, a single space is written instead, yet
                            // LastAutoName still records stNewName.
                            IAutoNameServiceProvider provider = APEnvironment.CreateAutoNameServiceProvider();
                            Debug.Assert(provider != null);
                            if (SmartCodingOptionsHelper.EnableFBAutoName)
                            {
                                stNewName = provider.AutoNameSerice.GetNameProposal(this.Host.ProjectHandle, this.Host.ObjectGuid, stBoxType);
                            }
                            this.ChangeInstanceTextOfBox(boxId, bSetBoxInstance ? " " : stNewName, true, true);
                            //focus the Instance cell.
                            GfxCell? cell = GetCellForItem(((ICFCItem)(ICFCText)boxElement.Texts[boxElement.Inputs.Count + boxElement.Outputs.Count + 1]).Id);
                            // The instance text index is recomputed from the current pin counts,
                            // because the rebuild has changed them. The cell's id is kept so the
                            // edit can start after the update ends.
                            if ((cell != null) && (cell is CFCSynEdTextCell cfcCell))
                            {
                                cfcCell.AutoTextPrepared = true;
                                posTextToEdit = cfcCell.ItemId;
                            }
                            //save the new name if anything can be done with the result.
                            if (this.Host is CFCEditor)
                            {
                                ((CFCEditor)this.Host).LastAutoName = stNewName;
                            }
                        }
                    }
                    else
                    {
                        // Boxes that take no instance name get an empty instance text, which
                        // clears any earlier name.
                        stBoxInstance = string.Empty;
                        this.ChangeInstanceTextOfBox(boxId, stBoxInstance, false, true);
                    }
                }
            }
            finally
            {

                // In CFCEditor, ending the outermost compound pushes the collected actions as one
                // undo entry if any were recorded, reloads the chart and stores the body. The
                // instance cell is then fetched again by its id instead of reusing the cell found
                // during the update.
                this.Host.EndCompoundAction();
                this.EndUpdate(true);
                if (posTextToEdit != null)
                {
                    //begin the edit outside of an update cycle.
                    if(GetCellForItem(posTextToEdit.Value) is CFCSynEdTextCell cell)
                    {
                        // The mark is set again on the freshly fetched cell before its edit
                        // begins.
                        cell.AutoTextPrepared = true;
                        cell.BeginEdit();
                    }
                }
            }
        }
        /// <summary>
        /// Only ever sets the flag to true, never back to false. If the type text contains the base
        /// POU's name followed by a dot, those prefixes are removed and the rest is looked up.
        /// Because both callers pass signs together with signs.First(), the loop always finds sign,
        /// so the flag is set whenever the remainder names any signature. Example: BASE.PRG is
        /// looked up as PRG.
        /// </summary>
        private void IsTypeSpecified(string stBoxType, ISignature signBasePOU, IEnumerable<ISignature2> allSigns, ISignature2 sign, ref bool bTypeSpecified)
        {
            if (stBoxType.Contains(signBasePOU.Name + "."))
            {
                //cut the name of the base POU and search for the rest.
                string stProgName = stBoxType.Replace(signBasePOU.Name + ".", "");

                IEnumerable<ISignature2> signsProg = Common.FindSignaturesByName(this.Host.ProjectHandle, this.Host.ObjectGuid, stProgName, false);
                System.Diagnostics.Debug.Assert(signsProg != null);
                //This will be true if the box that is being changed names the type of the callee
                if (signsProg.Any())
                {
                    foreach (var signCurr in allSigns)
                    {
                        if (signCurr.ObjectGuid == sign.ObjectGuid)
                        {
                            bTypeSpecified = true;
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Sets PretendsToBeConnected on the cells of pins that the overlap visitor reports, then
        /// clears it on the cells of pins that the reset visitor reports. Pins without a cell are
        /// skipped.
        /// </summary>
        public void CheckOverlappingPins()
        {
            //First set pins to pretend to be connected
            CFCPinCell? pinCell = null;
            OverlappingPinVisitor overlapVisitor = new OverlappingPinVisitor(this);
            // In CFCEditor the reduced object is the whole implementation object, because
            // includePage is ignored there.
            this.Host.GetReducedImplementationObject(false).Accept(overlapVisitor);
            ICFCPin[]? overlappingPins = overlapVisitor.OverlappingPins;
            if (overlappingPins is not null)
            {
                if (overlappingPins.Length > 0)
                {
                    // An empty or null result leaves every cell unchanged in this first pass.
                    foreach (ICFCPin pin in overlappingPins)
                    {
                        pinCell = GetCellForItem(pin.Id) as CFCPinCell;
                        if(pinCell != null)
                        {
                            // In this case, the display of the pin can be ignored
                            pinCell.PretendsToBeConnected = true;
                        }
                    }
                }
            }

            //need to check the other way around too. Reset pins that don't overlap. 
            ResetOverlappingPinVisitor resetVisitor = new ResetOverlappingPinVisitor(this);
            // The clearing pass runs after the marking pass, so a pin that both visitors return
            // ends up unmarked.
            this.Host.GetReducedImplementationObject(false).Accept(resetVisitor);
            ICFCPin[] resetPins = resetVisitor.ResetPins;

            pinCell = null;
            foreach (ICFCPin pin in resetPins)
            {
                pinCell = GetCellForItem(pin.Id) as CFCPinCell;
                if(pinCell != null)
                {
                    pinCell.PretendsToBeConnected = false;
                }
            }
        }
    }

    #endregion
}
