/*
 * Turns language-model signatures into a flat list of input assistant results, each named by its
 * full dotted access path. Accept gets a signature and the qualifier built so far, and picks one
 * of three item kinds: property, generated or plain signature. When the selector has a variable
 * callback, Accept lists variables through AddVariables instead. AddVariables walks a signature's
 * variables and hands structured types to AddComponents. AddComponents recurses through user
 * types, arrays, pointers and references, extending the path with ".", "[]" or "^". A set of
 * visited signatures for each path ends the recursion on self-referencing types.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// Declares no fields of its own. It reads _iasScope, _signCurrent, _iapccTopLevel and Selector
    /// from the base class and reports every item through AddResult.
    /// </summary>
    internal class FlatSignatureCollector : SignatureCollector
    {

        public FlatSignatureCollector(ISelector selector, InputAssistantScope iasScope, bool bSort) : base(selector, iasScope, bSort)
        {
        }

        /// <summary>
        /// Every pre-compile context is accepted, so all filtering happens per signature in the
        /// overload below.
        /// </summary>
        protected override bool Accept(IAPreCompileContext iapcc)
        {
            return true;
        }

        /// <summary>
        /// Returns true when the signature produced results and false when it was rejected.
        /// stQualifier is the path placed in front of names outside the current POU. It must not be
        /// null, because its Length is read in the branches for other POUs.
        /// </summary>
        protected override bool Accept(IAPreCompileContext iapcc, ISignature signature, ISignature signParent, string stQualifier)
        {
            IPreCompileContext pcc = iapcc.PCC;

            // CheckSignature from the base class screens the signature first, and nothing is added
            // when it fails.
            if (CheckSignature(pcc, signature, signParent) == false)
                return false;

            // True when the signature is the top-level POU being edited; names inside it are then
            // offered without the qualifier.
            bool bIsCurrentPOU = _iasScope.IsTopLevel(pcc, signature, _signCurrent, true);

            // PROPERTIES: Suche zugehoerige Signatur und erzeuge das Item
            if (signature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
            {
                // Stripping the accessor prefix recovers the property name, e.g. "__getSpeed"
                // becomes "Speed".
                string stName = signature.OrgName.Replace("__get", "");
                stName = stName.Replace("__set", "");

                // The property must resolve to exactly one identifier in the parent object. No
                // match, or several, rejects the accessor.
                IIdentifierInfo[] aInfos = pcc.GetIdentifierInfo(signature.ParentObjectGuid, stName);
                if (aInfos == null || aInfos.Length != 1)
                    return false;

                IVariable varProp = aInfos[0].Variable;
                // The resolved variable must itself carry the property attribute and must not be
                // hidden under the given hiding flags; otherwise nothing is offered.
                if (varProp == null ||
                    varProp.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY) == false ||
                    VisibilityUtil.IsHiddenVariable(signature, varProp, unchecked((GUIHidingFlags)0x4000000000000000)) != false)
                    return false;

                // The item needs a structured-view node that has a parent. A missing node or a
                // root node rejects the property.
                ISVNode svNode = _iasScope.GetSVNode(signature, signParent);
                if (svNode == null)
                    return false;

                if (svNode.Parent == null)
                    return false;

                // With qualifier "Motor" and a POU that is not current, the name becomes
                // "Motor.Speed". An empty qualifier or the current POU yields just "Speed".
                string stQualifierProp = String.Empty;
                
                if (bIsCurrentPOU == true)
                {
                    stQualifierProp = stName;
                }
                else
                {
                    stQualifierProp = stQualifier.Length > 0 ?
                        (stQualifier + "." + stName) : stName;
                }

                // With a variable callback set, the accessor's variables are listed under the
                // property path instead of a property item, and the signature still counts as
                // accepted.
                if (Selector.variableCallback != null)
                {
                    AddVariables(pcc, signature, stQualifierProp);
                    return true;
                }


                // Accessors marked as transitions are flagged on the item, and the same path is
                // passed for both name arguments.
                bool bIsTransition = signature.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION);
                PropertyInputAssistantItem iasiVariable = new PropertyInputAssistantItem(_iasScope, 
                    _iapccTopLevel, signParent, svNode, stQualifierProp, stQualifierProp, true, bIsTransition);
                AddResult(iasiVariable);
                return true;
            }
            else if(signature.HasAttribute("generated_intellisense_item") && Selector.subSignatureCallback == null)
            {
                // This branch is reached only when no sub-signature callback is set. Otherwise
                // generated signatures fall through to the plain branch below. In both cases
                // Common.Check must pass.
                if (Common.Check(signature))
                {
                    string stName = String.Empty;
                    if (bIsCurrentPOU == true)
                    {
                        stName = signature.OrgName;
                    }
                    else
                    {
                        stName = stQualifier.Length > 0 ?
                            (stQualifier + "." + signature.OrgName) : signature.OrgName;
                    }

                    IGeneratedCodeInputAssistantItemProvider providerCut;
                    // CreateGeneratedItem builds the item for the qualified name, which goes into
                    // both name arguments.
                    SignatureInputAssistantItem iasiSignatureFin = CreateGeneratedItem(signature, true, stName, stName, out providerCut);

                    // POU
                    AddResult(iasiSignatureFin);
                    return true;
                }
                else
                    return false;
            }
            else
            {
                // Ordinary signatures follow the same naming rule as properties: the bare name in
                // the current POU, otherwise the qualifier plus a dot unless the qualifier is
                // empty.
                if (Common.Check(signature))
                {

                    string stName = String.Empty;
                    if (bIsCurrentPOU == true)
                    {
                        stName = signature.OrgName;
                    }
                    else
                    {
                        stName = stQualifier.Length > 0 ? (stQualifier + "." + signature.OrgName) : signature.OrgName;
                    }

                    // In variable-selection mode the signature's variables are always listed. The
                    // signature item is added as well only when the selector also allows
                    // signatures to be selected.
                    if (Selector.variableCallback != null)
                    {
                        // Aufruf mit Selektions-Versuch auf Variablen
                        AddVariables(pcc, signature, stName);

                        // Falls NUR Variablen zur der Selektion freigegeben sind, SignatureItem NICHT anzeigen!
                        if (Selector.GetFlag(SelectorFlags.SignaturesSelectable))
                        {
                            // POU
                            SignatureInputAssistantItem iasiSignature = new SignatureInputAssistantItem(_iasScope, 
                                _iapccTopLevel, signature, null, stName, stName, true);
                            AddResult(iasiSignature);
                        }

                        return true;
                    }

                    // Without a variable callback, the signature itself is the only result.
                    SignatureInputAssistantItem iasiSignature2 = new SignatureInputAssistantItem(_iasScope, 
                        _iapccTopLevel, signature, null, stName, stName, true);
                    AddResult(iasiSignature2);

                    return true;

                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Lists a signature's variables as results under stQualifier and descends into structured
        /// ones. Selector.variableCallback must be set, because it is invoked without a null check;
        /// Accept calls this method only in that case. Returns without adding anything when the
        /// signature has no variables.
        /// </summary>
        private void AddVariables(IPreCompileContext pcc, ISignature signature, string stQualifier)
        {
            IVariable2[] aVars = _iasScope.GetAllVariables(signature, pcc.ApplicationGuid);

            if (aVars == null || aVars.Length == 0)
                return;

            // Same top-level test as in Accept, but with false as the last argument. When it
            // holds, variable names are used without the qualifier.
            bool bIsCurrentPOU = _iasScope.IsTopLevel(pcc, signature, _signCurrent, false);

            // Variables of an I/O configuration list get an origin node attached further down.
            bool bIsIoConfigGVL = Common.IsIOConfigGVL(signature);

            // Holds the user-type signatures already entered through AddComponents on the current
            // path.
            HashSet<ISignature> hsRecursionCheck = new HashSet<ISignature>();

            foreach (IVariable varTypedItem in aVars)
            {
                IType typeVar = varTypedItem.Type;
                // A variable without a type is skipped; later variables are still listed.
                if (typeVar == null)
                    continue;

                bool bIsUserDefined = false, bIsStruct = false, bIsAllowed = false;

                // Each variable starts its own recursion path; without clearing, a type reached
                // through an earlier variable would suppress the same type here. The variable
                // callback then decides per variable, and a false result drops the variable and
                // everything below it.
                hsRecursionCheck.Clear();

                // Container
                if (Selector.variableCallback.Invoke(pcc, signature, varTypedItem, signature) == false)
                    continue;

                string stName = varTypedItem.OrgName;

                // Outside the current POU the name is always prefixed, e.g. qualifier "Main" and
                // variable "fb" give "Main.fb".
                if (bIsCurrentPOU == false)
                {
                    stName = stQualifier + "." + varTypedItem.OrgName;
                }

                // Skip if property getter/setter
                bool bPropertyMatch = false;
                // In the current POU, a property variable is dropped when a sub-signature is named
                // as its getter or setter, has the accessor flag and is derived from this
                // signature according to Common.IsDerived. Only the first name match is tested.
                if (bIsCurrentPOU && varTypedItem.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                {
                    List<ISignature> alFittingFunctions = _iasScope.GetAllSubSignatures(signature, pcc);
                    if (alFittingFunctions != null && alFittingFunctions.Count > 0)
                    {
                        foreach (ISignature sigTest in alFittingFunctions)
                        {
                            // Check if the signature is the getter or setter of the property
                            if (sigTest.OrgName == "__get" + varTypedItem.OrgName ||
                                sigTest.OrgName == "__set" + varTypedItem.OrgName)
                            {
                                bPropertyMatch = (sigTest.GetFlag(SignatureFlag.PropertyGet)
                                    || sigTest.GetFlag(SignatureFlag.PropertySet))
                                    && Common.IsDerived(pcc, sigTest, signature);
                                break;
                            }
                        }

                        if (bPropertyMatch)
                        {
                            continue;
                        }
                    }
                }

                // For a constant-value variable only its type's components are added, under the
                // plain qualifier, not the variable name.
                if (varTypedItem.GetFlag(VarFlag.ConstantValue))
                {
                    AddComponents(pcc, varTypedItem.Type, stQualifier, signature, null, hsRecursionCheck);
                    continue;
                }

                bIsStruct = Common.IsStructured(typeVar);
                bIsAllowed = IsAllowedType(pcc, varTypedItem.Type, Selector);

                // In instance-call mode, only structured variables that IsCallable accepts take
                // part. Arrays, pointers, references, types with methods, or a selector limited to
                // sub-signatures add their components but no item of their own.
                if (Selector.GetFlag(SelectorFlags.InstanceCalls))
                {
                    if (!bIsStruct)
                        continue;

                    bool bHasMethods = false;
                    if (!IsCallable(pcc, typeVar, Selector, null, out bHasMethods))
                    {
                        continue;
                    }

                    if (((typeVar.Class == TypeClass.ARRAY)
                        || (typeVar.Class == TypeClass.POINTER)
                        || (typeVar.Class == TypeClass.REFERENCE))
                        || bHasMethods ||
                        Selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                    {
                        AddComponents(pcc, typeVar, stName, signature, null, hsRecursionCheck);
                        continue;
                    }
                }

                // The item is built even when it is not added, because its Icon is passed on to
                // AddComponents for the members.
                VariableInputAssistantItem iasiVariable = new VariableInputAssistantItem(_iapccTopLevel, varTypedItem, stName, 
                    stName, true, signature, Selector, false);

                // do not show ARRAY OF, POINTER TO, REFERENCE TO in InstanceCalls mode
                if (bIsAllowed)
                {
                    if (bIsIoConfigGVL)
                    {
                        // set origin node
                        iasiVariable.Origin = Common.FindOriginBySourcePosition(pcc, varTypedItem);
                    }

                    AddResult(iasiVariable);
                }

                // only show ARRAY OF, POINTER TO, REFERENCE TO in InstanceCalls mode if its members has been shown
                if (bIsStruct)
                {
                    // Members are added after the variable itself, so a parent precedes its
                    // components in the results.
                    AddComponents(pcc, typeVar, stName, signature, iasiVariable.Icon, hsRecursionCheck);
                }

            }
        }

        /// <summary>
        /// Recursively adds members of a type under stQualifier: user types by their sub-signatures
        /// and variables, arrays as "[]", pointers as "^", references with no suffix.
        /// </summary>
        private void AddComponents(IPreCompileContext pcc, IType type, string stQualifier, ISignature signTopLevel, 
            Icon icon, HashSet<ISignature> hsRecursionCheck)
        {
            // Any type class other than these four adds nothing.
            switch (type.Class)
            {
                case TypeClass.USERDEFINED:
                    // A type that is not a user type, or whose signature cannot be found, ends the
                    // walk; interface types are never expanded.
                    IUserdefType userDefType = type as IUserdefType;
                    if (userDefType == null)
                        return;
                    IPreCompileContext pccComp = null;
                    ISignature sigCompType = _iasScope.FindSignature(pcc, userDefType, out pccComp);
                    if (sigCompType == null)
                        return;
                    if (sigCompType.GetFlag(SignatureFlag.Interface))
                        return;

                    // Stop in case of recursion
                    if (hsRecursionCheck.Contains(sigCompType))
                        return;
                    // Marks the type as entered on this path. Example: FB A holds b of type B, and
                    // B holds a of type A. Walking A adds A, then B, then finds A already in the
                    // set and stops.
                    hsRecursionCheck.Add(sigCompType);

                    //*** (Sub)Signatures ***
                    if (Selector.GetFlag(SelectorFlags.InstanceCalls))
                    {
                        // Collects sub-signatures by display name, so names that coincide after
                        // the accessor prefix is stripped yield one entry; the first one seen is
                        // kept.
                        LDictionary<string, ISignature> dictSigs = new LDictionary<string,ISignature>();
                        // Only function blocks, programs and classes are searched for
                        // sub-signatures; other POU types give no signature items.
                        if ((sigCompType.POUType == Operator.FB)
                            || (sigCompType.POUType == Operator.PROGRAM)
                            || (sigCompType.POUType == Operator.CLASS))
                        {
                            List<ISignature> alallSignatures = _iasScope.GetAllSubSignatures(sigCompType, pccComp);
                            if (alallSignatures != null && alallSignatures.Count > 0)
                            {
                                foreach (ISignature sigSub in alallSignatures)
                                {
                                    // Skipped here: signatures the sub-signature callback rejects,
                                    // property setters with a library path, built-ins and property
                                    // getters.
                                    if ((Selector.subSignatureCallback != null) &&
                                       (Selector.subSignatureCallback.Invoke(pccComp, sigCompType, sigSub) == false))
                                        continue;

                                    string stName = String.Empty;

                                    // Parse property names
                                    if (sigSub.GetFlag(SignatureFlag.PropertySet)
                                        && !String.IsNullOrEmpty(sigSub.LibraryPath))
                                    {
                                        continue;
                                    }

                                    if (sigSub.GetFlag(SignatureFlag.Builtin)
                                        || sigSub.GetFlag(SignatureFlag.PropertyGet))
                                    {
                                        continue;
                                    }

                                    // Accessors are listed under the property name, e.g.
                                    // "__setLimit" becomes "Limit".
                                    if (sigSub.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                                    {
                                        stName = sigSub.OrgName.Replace("__get", "");
                                        stName = stName.Replace("__set", "");
                                    }
                                    else
                                    {
                                        stName = sigSub.OrgName;
                                    }

                                    if (!dictSigs.ContainsKey(stName))
                                        dictSigs[stName] = sigSub;
                                }
                            }
                        }

                        // Each collected name becomes one signature item named qualifier plus "."
                        // plus the name, e.g. "fb.Reset".
                        foreach (string stName in dictSigs.Keys)
                        {
                            string stNameSub = stQualifier + "." + stName;

                            // null mean: Methode unbekannt, nur Methodenname wird eingefuegt!
                            ISignature signSub = null;
                            if (dictSigs.ContainsKey(stName))
                                signSub = dictSigs[stName];

                            ISignatureInputAssistantItem iasiSignature = new SignatureInputAssistantItem(_iasScope, 
                                _iapccTopLevel, signSub, signTopLevel, stNameSub, stNameSub, true);

                            // SIGNATURE
                            AddResult(iasiSignature);
                        }

                    }
                    
                    //*** Variables ***

                    HashSet<ISignature> hsRecursionCheckSub = new HashSet<ISignature>();

                    // Variables are read with the component type's own pre-compile context,
                    // pccComp, which is also passed down to the recursive calls below.
                    IVariable2[] aVars = _iasScope.GetAllVariables(sigCompType, pccComp.ApplicationGuid);

                    if (aVars == null || aVars.Length == 0)
                        break;

                    bool bIsIoConfigGVL = Common.IsIOConfigGVL(sigCompType);

                    foreach (IVariable varTypedItem in aVars)
                    {
                        IType typeVar = varTypedItem.Type;
                        if (typeVar == null)
                            continue;

                        // Container
                        if (Selector.variableCallback != null)
                        {
                            if (Selector.variableCallback.Invoke(pccComp, sigCompType, varTypedItem, signTopLevel) == false)
                                continue;
                        }

                        // Each member gets a copy of the path's visited set. Siblings of the same
                        // type are therefore all expanded, while a cycle along a single path still
                        // stops.
                        hsRecursionCheckSub.Clear();
                        hsRecursionCheckSub.UnionWith(hsRecursionCheck);

                        string stName = stQualifier + "." + varTypedItem.OrgName;
                        // Constant-value members expand under the parent qualifier rather than
                        // under their own name.
                        if (varTypedItem.GetFlag(VarFlag.ConstantValue))
                        {
                            AddComponents(pccComp, typeVar, stQualifier, signTopLevel, icon, hsRecursionCheckSub);
                            continue;
                        }

                        bool bIsStruct = Common.IsStructured(typeVar);
                        bool bIsAllowed = IsAllowedType(pccComp, varTypedItem.Type, Selector);

                        // Instance-call filtering as in AddVariables: non-structured or
                        // non-callable members are skipped. Arrays, pointers, types with methods
                        // and a selector limited to sub-signatures lead to components only.
                        if (Selector.GetFlag(SelectorFlags.InstanceCalls))
                        {
                            if (!bIsStruct)
                                continue;

                            bool bHasMethods = false;
                            if (!IsCallable(pccComp, typeVar, Selector, null, out bHasMethods))
                            {
                                continue;
                            }

                            if (((typeVar.Class == TypeClass.ARRAY) 
                                || (typeVar.Class == TypeClass.POINTER))
                                || bHasMethods ||
                                Selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                            {
                                AddComponents(pccComp, typeVar, stName, signTopLevel, null, hsRecursionCheckSub);
                                continue;
                            }
                        }


                        VariableInputAssistantItem iasiVariable = new VariableInputAssistantItem(_iapccTopLevel, varTypedItem, stName, 
                            stName, true, signTopLevel, Selector, false);

                        // do not show ARRAY OF, POINTER TO, REFERENCE TO in InstanceCalls mode
                        if (bIsAllowed)
                        {
                            if (bIsIoConfigGVL)
                            {
                                // set origin node
                                iasiVariable.Origin = Common.FindOriginBySourcePosition(pccComp, varTypedItem);
                            }

                            AddResult(iasiVariable);
                        }

                        // only show ARRAY OF, POINTER TO, REFERENCE TO in InstanceCalls mode if its members has been shown
                        if (bIsStruct)
                        {
                            // The icon received from the caller is passed on, not the member
                            // item's own icon.
                            AddComponents(pccComp, typeVar, stName, signTopLevel, icon, hsRecursionCheckSub);
                        }

                    }
                    break;

                case TypeClass.ARRAY:
                    IArrayType arrayType = type as IArrayType;
                    if (arrayType == null)
                        return;

                    // Arrays whose element type is not structured add nothing.
                    if (!Common.IsStructured(arrayType.Base))
                        return;

                    bool bIsAllowedArray = IsAllowedType(pcc, arrayType.Base, Selector);

                    // In instance-call mode, an element type that is not callable ends the walk.
                    // Nested arrays or pointers, types with methods and a selector limited to
                    // sub-signatures suppress the access item but still expand the members.
                    if (Selector.GetFlag(SelectorFlags.InstanceCalls))
                    {
                        bool bHasMethods = false;
                        if (!IsCallable(pcc, arrayType.Base, Selector, null, out bHasMethods))
                        {
                            return;
                        }

                        if (((arrayType.Base.Class == TypeClass.ARRAY)
                            || (arrayType.Base.Class == TypeClass.POINTER))
                            || bHasMethods ||
                            Selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                        {
                            bIsAllowedArray = false;
                        }
                    }

                    // An access item for "arr[]" is added when allowed. The element type is then
                    // expanded beneath it with the same visited set, giving entries such as
                    // "arr[].x".
                    string stNameArray = stQualifier + "[]";
                    if (bIsAllowedArray)
                    {
                        AccessInputAssistantItem iasiAccess = new AccessInputAssistantItem(_iapccTopLevel, arrayType.Base, stNameArray, stNameArray, true, false, signTopLevel, icon, Selector, _iasScope);
                        AddResult(iasiAccess);
                    }

                    AddComponents(pcc, arrayType.Base, stNameArray, signTopLevel, icon, hsRecursionCheck);
                    break;

                case TypeClass.POINTER:
                    IPointerType pointerType = type as IPointerType;
                    if (pointerType == null)
                        return;

                    bool bIsAllowedPointer = IsAllowedType(pcc, pointerType.Base, Selector);

                    if (!Common.IsStructured(pointerType.Base))
                        return;

                    if (Selector.GetFlag(SelectorFlags.InstanceCalls))
                    {
                        bool bHasMethods = false;
                        if (!IsCallable(pcc, pointerType.Base, Selector, null, out bHasMethods))
                        {
                            return;
                        }

                        if (((pointerType.Base.Class == TypeClass.ARRAY)
                            || (pointerType.Base.Class == TypeClass.POINTER))
                            || bHasMethods ||
                            Selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                        {
                            bIsAllowedPointer = false;
                        }
                    }

                    // Pointers extend the path with "^", e.g. "p" becomes "p^" and its members
                    // "p^.x". The allowed and instance-call rules are the same as for arrays.
                    string stNamePointer = stQualifier + "^";
                    if (bIsAllowedPointer)
                    {
                        AccessInputAssistantItem iasiAccess = new AccessInputAssistantItem(_iapccTopLevel, pointerType.Base, stNamePointer, stNamePointer, true, false, signTopLevel, icon, Selector, _iasScope);
                        AddResult(iasiAccess);
                    }

                    AddComponents(pcc, pointerType.Base, stNamePointer, signTopLevel, icon, hsRecursionCheck);
                    break;

                case TypeClass.REFERENCE:
                    IReferenceType referenceType = type as IReferenceType;
                    if (referenceType == null)
                        return;

                    bool bIsAllowedRef = IsAllowedType(pcc, referenceType.Base, Selector);

                    if (!Common.IsStructured(referenceType.Base))
                        return;

                    if (Selector.GetFlag(SelectorFlags.InstanceCalls))
                    {
                        bool bHasMethods = false;
                        if (!IsCallable(pcc, referenceType.Base, Selector, null, out bHasMethods))
                        {
                            return;
                        }

                        if (((referenceType.Base.Class == TypeClass.ARRAY)
                            || (referenceType.Base.Class == TypeClass.POINTER))
                            || bHasMethods ||
                            Selector.GetFlag(SelectorFlags.SubSignaturesOnly))
                        {
                            bIsAllowedRef = false;
                        }
                    }

                    // References are accessed without a dereference suffix.
                    string stNameRef = stQualifier;
                    if (bIsAllowedRef)
                    {
                        AccessInputAssistantItem iasiAccess = new AccessInputAssistantItem(_iapccTopLevel, referenceType.Base, stNameRef, stNameRef, true, false, signTopLevel, icon, Selector, _iasScope);
                        AddResult(iasiAccess);
                    }

                    // Members of the referenced type are listed directly under the variable, e.g.
                    // "r.x".
                    AddComponents(pcc, referenceType.Base, stNameRef, signTopLevel, icon, hsRecursionCheck);
                    break;
            }
        }
    }
}
