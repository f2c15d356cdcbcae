using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.PropertyObject;

namespace PELTELOR.ElreVia.AutoDeclare
{
    [TypeGuid("{6E2568C1-9E75-4f9e-891B-A13CEE274F51}")]
    public class AutoDeclareService : IAutoDeclareService, IAutoDeclareService2, IAutoDeclareService3, IAutoDeclareService4, IAutoDeclareService5
    {
        #region IAutoDeclareService Members

        public void Invoke(IEditorView editorView, long nPosition, int nLength, bool bInvokedByCommand, string stPreselectedType)
        {
            this.InvokeAndReturn(editorView, nPosition, nLength, bInvokedByCommand, stPreselectedType, null); //ignore
        }

        public void Initialize(bool firstCall){}

        public void Invoke(int nProjectHandle,
            Guid objectGuid,
            string stContent,
            bool bInvokedByCommand,
            string stPreselectedType)
        {
            this.InvokeWithPreselectedVariable(nProjectHandle, objectGuid, stContent, bInvokedByCommand, stPreselectedType, null);
        }

        #endregion

        #region IAutoDeclareService2 Members

        public void Invoke(IEditorView editorView, long nPosition, int nLength, bool bInvokedByCommand, string stPreselectedType, string stPreselectedVariable)
        {
            this.InvokeAndReturn(editorView, nPosition, nLength, bInvokedByCommand, stPreselectedType, stPreselectedVariable);
        }

        private bool InvokeSafe(int nProjectHandle, Guid objectGuid, string stContent, string stPreselectedType, string stPreselectedVariable, out IAutoDeclare[] adResults)
        {
            try
            {
                var guidProj = Guid.Empty;
                var context = string.Empty;
                var action = string.Empty;
                IAutoDeclare2 autoDeclare = null;
                LList<IAutoDeclare> adList = null;
                adResults = null;

                //get compile context
                var mosMainContext = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                IAutoDeclareInformationProvider adip = null;
                if (typeof(IAutoDeclareInformationProvider).IsAssignableFrom(mosMainContext.ObjectType))
                {
                    adip = (IAutoDeclareInformationProvider)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object;
                    var adc = adip.GetAutoDeclareContext();
                    // A provider context without an application or POU name cannot be parsed. This
                    // returns false like the other soft failures, and only a command invocation
                    // reports it to the user.
                    if(adc == null || adc.ApplicationGuid == Guid.Empty || adc.PouName == null || adc.PouName == string.Empty)
                    {
                        return false; //interpret as failed to give appropriate status back and not give the user an error
                    }
                    guidProj = adc.ApplicationGuid;
                    context = adc.PouName;
                    action = adc.ActionName == null ? string.Empty : adc.ActionName;
                }
                else
                {
                    guidProj = Common.GetAncestorApplicationGuid(mosMainContext);
                    if (guidProj == Guid.Empty)
                    {
                        guidProj = Common.GetAncestorPlcLogicGuid(mosMainContext);
                    }
                    if (typeof(IPOUMethodObject).IsAssignableFrom(mosMainContext.ObjectType) ||
                        typeof(IActionObject).IsAssignableFrom(mosMainContext.ObjectType) ||
                        typeof(ITransitionObject).IsAssignableFrom(mosMainContext.ObjectType))
                    {
                        action = mosMainContext.Name;
                        context = Common.GetAncestorPOUName(mosMainContext);
                    }
                    else if (typeof(IPropertyAccessorObject).IsAssignableFrom(mosMainContext.ObjectType))
                    {
                        //property accessors with empty action name will not be parseable
                        var pao = (IPropertyAccessorObject)APEnvironment.ObjectMgr.GetObjectToRead(mosMainContext.ProjectHandle, mosMainContext.ObjectGuid).Object;
                        IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(mosMainContext.ProjectHandle, mosMainContext.ParentObjectGuid);
                        // The accessor action name is built as "__get" or "__set" followed by the
                        // parent's name. For a parent named Speed, the getter becomes
                        // "__getSpeed".
                        action = string.Format("__{0}{1}", pao.IsGetAccessor ? "get" : "set", mosParent.Name);
                        context = Common.GetAncestorPOUName(mosMainContext);
                    }
                    else
                    {
                        action = string.Empty;
                        context = mosMainContext.Name;
                    }
                }

                //ask for unknown identifiers
                var pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(guidProj);
                var ldi = pcc == null ? null : pcc.ParseForUnknownIdentifiers(stContent, context, action);
                if(ldi == null || ldi.Length == 0)
                {
                    return false; //interpret as failed to give appropriate status back and not give the user an error
                }
                var seenAndRejected = new Hashtable();

                //automatic handling: iterate until no unknown identifiers come up anymore or
                //the user cancels an AutoDeclare or the AutoDeclare is identical to the existing declaration (avoiding endless loops)
                while (ldi != null && ldi.Length != 0)
                {
                    bool identicalResult = true;

                    foreach (var unknownIdentifier in ldi)
                    {
                        // When a preselected variable is given, every other unknown identifier is
                        // marked as rejected. Only the identifier matching that name, ignoring
                        // case, can open a dialog.
                        if (stPreselectedVariable != null && !string.Equals(unknownIdentifier.Name, stPreselectedVariable, StringComparison.OrdinalIgnoreCase))
                        {
                            seenAndRejected[unknownIdentifier.Name] = unknownIdentifier;
                            continue;
                        }

                        // Each name opens a dialog at most once. The seenAndRejected table is
                        // keyed by the exact name, so the same name in different case would be
                        // treated as new.
                        if (seenAndRejected[unknownIdentifier.Name] == null)
                        {
                            // Reaching an identifier that has not been seen yet means this pass
                            // made progress. Only a cancelled dialog, or a pass that finds nothing
                            // new, ends the outer loop.
                            identicalResult = false;

                            //check the current unknown identifier for applicability to AutoDeclare and possibly ask the user
                            if(adip != null)
                            {
                                autoDeclare = adip.GetAutoDeclareInformation(unknownIdentifier, stPreselectedType);
                                if(autoDeclare == null)
                                {
                                    return false; //interpret as failed to give appropriate status back and not give the user an error
                                }
                            }
                            else
                            {
                                var stUnknownType = stPreselectedType;
                                // An identifier-typed derived type that contains a dot gets the
                                // identifier's namespace prepended. This only happens when the
                                // caller gave no preselected type.
                                if (string.IsNullOrEmpty(stUnknownType) && unknownIdentifier.DerivedType != null && unknownIdentifier.DerivedType.Class == TypeClass.Identifier && unknownIdentifier.DerivedType.ToString().Contains(".") && unknownIdentifier is IDeclarationInfo2)
                                {
                                    string stNamespace = (unknownIdentifier as IDeclarationInfo2).Namespace;
                                    if (!string.IsNullOrEmpty(stNamespace))
                                    {
                                        stUnknownType = stNamespace + "." + unknownIdentifier.DerivedType;
                                    }
                                }
                                autoDeclare = new AutoDeclare(pcc, mosMainContext, unknownIdentifier, stUnknownType); //use static context to control what the user may and may not edit
                            }
                            var autoDeclareDlg = new AutoDeclareDialog();
                            autoDeclareDlg.Initialize(autoDeclare);

                            if (autoDeclareDlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                            {
                                //break current enumeration and create new recursive enumeration
                                ldi = pcc.ParseForUnknownIdentifiers(stContent, context, action); //parse for new context and unknowns
                                if(adList == null)
                                {
                                    adList = new LList<IAutoDeclare>();
                                }
                                adList.Add((IAutoDeclare)autoDeclare);
                            }
                            else
                            {
                                // A cancel ends the whole loop, so no further dialogs open.
                                // Declarations the user already accepted are still returned.
                                identicalResult = true;
                            }

                            //do not open this dialog any more since the context is always accessible from menu and toolbars
                            seenAndRejected[unknownIdentifier.Name] = unknownIdentifier;
                            // Only one dialog opens per parse result. Continuing would iterate an
                            // array that the reparse has already replaced.
                            break;
                        }
                    }

                    // A pass where every identifier was already seen or rejected changes nothing,
                    // so running it again would loop forever.
                    if (identicalResult)
                    {
                        break; //endless loop prevention - same as last time, no help, quitting
                    }
                }

                if (adList != null)
                {
                    adResults = adList.ToArray();
                }
                // True means the parse found unknown identifiers, even if the user cancelled every
                // dialog. In that case adResults stays null.
                return true;
            }
            catch
            {
                adResults = null;
                return false; //fail silently
            }
        }

        private IAutoDeclare[] InvokeAndReturn(IEditorView editorView, long nPosition, int nLength, bool bInvokedByCommand, string stPreselectedType, string stPreselectedVariable)
        {
            //check for parameters
            if (editorView == null)
                throw new ArgumentNullException("editorView");
            //nPosition  = Character index of the data type in the editor window
            //nLength = Length of the data type as a string

            long lSelectionStart = -1;
            int  nSelectionLength = 0;

            IAutoDeclare autoDeclare = null;
            IAutoDeclare[] adResults = null;
            DialogResult DResult = DialogResult.Cancel;

            try
            {
                editorView.GetSelection(out lSelectionStart, out nSelectionLength);

                // All editors are saved first so that the parses below see the same text as the
                // editor.
                APEnvironment.Engine.EditorManager.SaveAllEditors(true); //save editors to ensure consistent results in the following text comparisons to text-file-content-parses

                IMetaObject mo = editorView.Editor.GetObjectToRead();
                Debug.Assert(mo != null);
                IObject obj = mo.Object;
                Debug.Assert(obj != null);


                //Try automatic mode first by using the content of the expression string as the name of the required variable

                //check for array access with variables inside (limit to array-access because we do not support automatic creation for e.g. a[b] = c.d[e] yet)
                IPreCompileContext pcc = null;
                // A length of 0 queries the whole expression at the position, not just the
                // selected part.
                IExprement exp = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(new MySourcePosition(mo.ProjectHandle, mo.ObjectGuid, nPosition, 0/*select every variable to gain higher possibilities*/), WhatToFind.Variable, out pcc);

                if (exp != null && pcc != null &&            //do not start in empty contexts
                    !(exp is ILabelStatement) &&             //do not start with slight selection on label declarations
                    !(exp is IJumpStatement))
                {
                    String stContent = exp.ToString();

                    //check whether we can declare something automatically
                    if (!this.InvokeSafe(mo.ProjectHandle, mo.ObjectGuid, stContent, stPreselectedType, stPreselectedVariable, out adResults) && bInvokedByCommand)
                    {
                        //switch back to manual mode

                        //reset nLength to use the "real" selected content below, this makes everything much easier below
                        //normally we left the nLength alone because we query for the whole content of the expression, even if
                        //it is partially selected, this is still 'ok' because we react on identifiers of the form TYPE#VALUE
                        //but if the text is empty (i.e. 'TYPE#')
                        //  a) the identifier is not found, so the automatic will fail
                        //  b) the right format is detected in GetIdentifierInfo so the complete 'TYPE#Dialog' is offered in the dialog
                        //so here we fix 'b' with the help of the already selected content
                        if (nLength < 0)
                        {
                            nLength = -nLength;

                            long ln_pos;
                            short sh_col;
                            PositionHelper.SplitPosition(nPosition, out ln_pos, out sh_col);
                            // The column is a short. A length larger than the column makes it
                            // negative, and a very large length overflows the cast.
                            sh_col = (short)(sh_col - nLength);
                            nPosition = PositionHelper.CombinePosition(ln_pos, sh_col);
                        }

                        try
                        {
                            //change to use selection instead of complete expression when the result is empty
                            MySourcePosition sp = new MySourcePosition(mo.ProjectHandle, mo.ObjectGuid, nPosition, (short)nLength);
                            exp = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(sp, WhatToFind.IdentifierResolvingTypes, out pcc);

                            // When no expression resolves at the selection, the raw editor text
                            // for that range is used. GetContentString may adjust nPosition and
                            // nLength through ref.
                            string stSelectedContent = exp != null ? exp.ToString() : obj.GetContentString(ref nPosition, ref nLength, true);

                            if (string.IsNullOrEmpty(stSelectedContent))
                            {
                                string message = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NothingToAutoDeclare");
                                APEnvironment.MessageService.Information(message, "NothingToAutoDeclare");
                                return null;
                            }

                            IIdentifierInfo[] identInfoArr = pcc.GetIdentifierInfo(mo.ObjectGuid, stSelectedContent);
                            if (identInfoArr == null || identInfoArr.Length == 0)
                            {
                                string message = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NothingToAutoDeclare");
                                APEnvironment.MessageService.Information(message, "NothingToAutoDeclare");
                                return null;
                            }

                            Guid guidUnderlyingObject = mo.ObjectGuid;
                            // Only the first identifier info is used. Its signature's object or
                            // message guid, whichever exists in the project, becomes the object
                            // the declaration resolves against.
                            if(identInfoArr[0].Signature != null)
                            {
                                //set guidUnderlyingObject to the object that belongs to the selected context
                                //This is needed for extensions since resolving the same braketplate-calls MAY result in different contexts (SCD)
                                //When the bracketplates obj guid is given as a reference no issue occurs due to the fallback mechanisms inside PreCompileContextEx,
                                //so this block could be considered a performance improvement (mostly for structure-style calls and functions with same name but
                                //different return types below the same bracketplate - see SCD-reporter differentiation for such calls)
                                if(APEnvironment.ObjectMgr.ExistsObject(mo.ProjectHandle, identInfoArr[0].Signature.ObjectGuid))
                                {
                                    guidUnderlyingObject = identInfoArr[0].Signature.ObjectGuid; //FB case, 'from' on Call-assignment const change
                                }
                                else if(APEnvironment.ObjectMgr.ExistsObject(mo.ProjectHandle, identInfoArr[0].Signature.MessageGuid))
                                {
                                    guidUnderlyingObject = identInfoArr[0].Signature.MessageGuid; //structure-assignment, function call like 'myFunction(index := 5).x := y'
                                }
                            }
                            autoDeclare = new AutoDeclare(APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mo.ObjectGuid), identInfoArr[0], guidUnderlyingObject);
                            AutoDeclareDialog dlgDeclaration = new AutoDeclareDialog();
                            dlgDeclaration.Initialize(autoDeclare as AutoDeclare);
                            DResult = dlgDeclaration.ShowDialog(APEnvironment.FrameForm);
                        }
                        catch
                        {
                            //manual background resolution failed, use the regular context-less dialog then
                        }
                    }
                }
                else if(bInvokedByCommand)
                {
                    //manual dialog
                    autoDeclare = new AutoDeclare(APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mo.ObjectGuid));
                    AutoDeclareDialog dlgDeclaration = new AutoDeclareDialog();
                    dlgDeclaration.Initialize(autoDeclare as AutoDeclare);
                    DResult = dlgDeclaration.ShowDialog(APEnvironment.FrameForm);
                }
            }
            catch
            {
                //fail silently since this automatism is optional to help the user while typing, but it should really
                //never be the reason that ElreVia crashes
            }
            finally
            {
                // The selection read at entry is restored even when a dialog or parse throws. It
                // is (-1, 0) if GetSelection itself failed.
                editorView.Select(lSelectionStart, nSelectionLength);
            }

            // A result from the manual dialog takes precedence. Otherwise whatever the automatic
            // pass collected is returned, which may be null.
            if (DResult == DialogResult.OK && autoDeclare != null)
            {
                return new IAutoDeclare[] { autoDeclare };
            }

            return adResults;
        }


        #endregion

        #region IAutoDeclareService3 Members

        public void Invoke(int nProjectHandle, Guid objectGuid, string stContent, bool bInvokedByCommand, string stPreselectedType, string stPreselectedVariable)
        {
            this.InvokeWithPreselectedVariable(nProjectHandle, objectGuid, stContent, bInvokedByCommand, stPreselectedType, stPreselectedVariable);
        }

        private IAutoDeclare[] InvokeWithPreselectedVariable(int nProjectHandle, Guid objectGuid, string stContent, bool bInvokedByCommand, string stPreselectedType, String stPreselectedVariable)
        {
            IAutoDeclare[] adResults;
            // The information message appears only for command invocations. Calls made while
            // typing fail silently.
            if (InvokeSafe(nProjectHandle, objectGuid, stContent, stPreselectedType, stPreselectedVariable, out adResults) == false && bInvokedByCommand)
            {
                string message = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NothingToAutoDeclare");
                APEnvironment.MessageService.Information(message, "NothingToAutoDeclare");
            }
            return adResults;
        }

        public IAutoDeclare Invoke(IEditorView editorView, string stPreselectedType, string stPreselectedVariable)
        {
            if (editorView == null)
                throw new ArgumentNullException("editorView");

            AutoDeclare autoDeclare = null;
            DialogResult DResult = DialogResult.Cancel;

            long l = -1;
            int l2 = 0;

            try
            {
                IMetaObject mo = editorView.Editor.GetObjectToRead();

                Debug.Assert(mo != null);

                editorView.GetSelection(out l, out l2);

                autoDeclare = new AutoDeclare(APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mo.ObjectGuid));
                autoDeclare.Type = stPreselectedType;
                autoDeclare.Name = stPreselectedVariable;
                AutoDeclareDialog dlgDeclaration = new AutoDeclareDialog();
                dlgDeclaration.Initialize(autoDeclare);
                DResult = dlgDeclaration.ShowDialog(APEnvironment.FrameForm);
            }
            catch
            {
            }
            finally
            {
                editorView.Select(l, l2);
            }

            // Both the name and the type are preset, but the dialog decides the final values. Any
            // exception leaves DResult at Cancel, so the method returns null.
            if (DResult == DialogResult.OK)
            {
                return autoDeclare;
            }

            return null;
        }

        public IAutoDeclare[] Invoke2(IEditorView editorView, long nPosition, int nLength, bool bInvokedByCommand, string stPreselectedType, string stPreselectedVariable)
        {
            return this.InvokeAndReturn(editorView, nPosition, nLength, bInvokedByCommand, stPreselectedType, stPreselectedVariable);
        }

        public IAutoDeclare[] Invoke2(int nProjectHandle, Guid objectGuid, string stContent, bool bInvokedByCommand, string stPreselectedType, string stPreselectedVariable)
        {
            return this.InvokeWithPreselectedVariable(nProjectHandle, objectGuid, stContent, bInvokedByCommand, stPreselectedType, stPreselectedVariable);
        }
        #endregion

        #region IAutoDeclareService4 Members

        public IVarDeclaration InvokeDryRun(int nProjectHandle, Guid objectGuid, IWin32Window parent, string stAlternativeTitle)
        {
            AutoDeclare autoDeclare = new AutoDeclare(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid));

            using (AutoDeclareDialog dlgDeclaration = new AutoDeclareDialog())
            {
                dlgDeclaration.Initialize(autoDeclare);
                if (!string.IsNullOrWhiteSpace(stAlternativeTitle))
                {
                    dlgDeclaration.Text = stAlternativeTitle.Trim();
                }
                // The dialog is told not to apply on OK. The declaration is returned as a
                // VarDeclaration built from the dialog's state.
                dlgDeclaration.ApplyOnOkButton = false;

                // A null parent falls back to the main frame as the dialog owner.
                if (dlgDeclaration.ShowDialog(parent == null ? APEnvironment.FrameForm : parent) == DialogResult.OK)
                {
                    return new VarDeclaration(autoDeclare);
                }
            }

            return null; //cancelled
        }

        #endregion
    }

    #region IAutoNameService Implementation

    [TypeGuid("{7D4E44DB-A645-453F-B444-6B8B29A12843}")]
    public class AutoNameServiceProvider : IAutoNameServiceProvider
    {
        #region IAutoNameServiceProvider Members

        public IAutoNameService AutoNameSerice
        {
            get
            {
                IAutoNameService autoNameService = null;
                // A customization value, when present, is taken as the guid of a replacement name
                // service. If that service cannot be created, the built-in AutoNameService is
                // used.
                if (APEnvironment.Engine.OEMCustomization.HasValue("Autodeclare", "AutonameService"))
                {
                    autoNameService = APEnvironment.TryCreateAutoNameService((Guid)APEnvironment.Engine.OEMCustomization.GetValue("Autodeclare", "AutonameService"));
                }
                if(autoNameService == null)
                {
                    autoNameService = new AutoNameService();
                }
                return autoNameService;
            }
        }

        #endregion
    }

    public class AutoNameService : IAutoNameService
    {
        public string GetNameProposal(int nProjectHandle, Guid objectGuid, string stBoxType)
        {
            int nDefaultSuffix = 0;
            string defaultBoxName = stBoxType;
            try
            {
                //Get objects we need
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                // Callers placed under a PLC logic node rather than an application fall back to
                // the PLC logic guid to find a precompile context.
                Guid guidProj = Common.GetAncestorApplicationGuid(mos);
                if (guidProj == Guid.Empty)
                {
                    guidProj = Common.GetAncestorPlcLogicGuid(mos);
                }
                IPreCompileContext pcc = (IPreCompileContext)APEnvironment.LanguageModelMgr.GetPrecompileContext(guidProj);
                ISignature[] gvlSignatures = pcc.GVLSignatures;

                ISignature callerSignature = (ISignature)pcc.GetSignature(objectGuid);

                if (callerSignature != null)
                {
                    ISignature boxSignature = null;
                    ISignature[] boxSignatures = APEnvironment.LanguageModelMgr.FindSignaturesByName(nProjectHandle, Guid.Empty, objectGuid, stBoxType);
                    if (boxSignatures != null && boxSignatures.Length > 0)
                    {
                        boxSignature = boxSignatures[0];

                        // A multiple-instance or subrange signature stands for another object. The
                        // proposal is then based on the signature of its parent object, whose
                        // OrgName and Name drive the prefix and the scan.
                        if (boxSignature.POUType == Operator.MultipleInst || boxSignature.POUType == Operator.SubrangeType)
                        {
                            IPreCompileContext pccParent;
                            boxSignature = APEnvironment.LanguageModelMgr.FindSignature(boxSignature.ParentObjectGuid, out pccParent);
                        }

                        defaultBoxName = boxSignature.OrgName;
                        LList<int> suffixes = new LList<int>();
                        LList<IVariable> allVars = new LList<IVariable>();
                        if (callerSignature is ISignature2)
                        {
                            allVars.AddRange(APEnvironment.LanguageModelMgr.GetAllVariables((ISignature2)callerSignature));
                        }
                        if (callerSignature.ParentObjectGuid != Guid.Empty)
                        {
                            IPreCompileContext pccParent;
                            ISignature parentSig = APEnvironment.LanguageModelMgr.FindSignature(callerSignature.ParentObjectGuid, out pccParent);
                            if (parentSig != null)
                            {
                                allVars.AddRange(parentSig.All);
                            }
                        }
                        // When neither the caller's own variables nor its parent's produced any
                        // entries, the caller signature's All list is scanned instead. The allVars
                        // null test never holds because the list is always created above.
                        ProcessVariables(allVars == null || allVars.Count == 0 ? callerSignature.All : allVars.ToArray(), objectGuid, pcc, boxSignature, suffixes);

                        if (gvlSignatures != null)
                        {
                            foreach (var s in gvlSignatures)
                            {
                                ProcessVariables(s.All, objectGuid, pcc, boxSignature, suffixes);
                            }
                        }
                        suffixes.Sort();

                        // The suffixes are sorted ascending, so this walk finds the smallest
                        // non-negative suffix not in use. For {0,1,3} it yields 2, and for {1,2}
                        // it stays 0. Duplicates are harmless because an equal value after the
                        // first increment no longer matches.
                        foreach (var x in suffixes)
                        {
                            if (x > nDefaultSuffix)
                            {
                                break;
                            }
                            else if (x == nDefaultSuffix)
                            {
                                ++nDefaultSuffix;
                            }
                        }
                    }
                }
            }
            catch
            {
                //fail silently since this automatism is optional to help the user while typing, but it should really
                //never be the reason that ElreVia crashes
            }
            // This is reached on every path, including exceptions. With no caller signature, no
            // matching box, or a failure, the result is the box type as passed plus "_0", for
            // example "TON_0".
            return defaultBoxName + "_" + nDefaultSuffix;
        }

        private void ProcessVariables(IVariable[] vars, Guid objectGuid, IPreCompileContext pcc, ISignature boxSignature, IList<int> indices)
        {
            string name = boxSignature.Name;
            foreach (var s in vars)
            {
                // The result of this call is discarded. Only its effect on pcc is left, so its
                // place before the name check keeps the order in which types get resolved.
                pcc.GetIdentifierInfo(objectGuid, s.Type.ToString());
                string varName = s.Name;
                // Only names that start with the box signature's name, ignoring case, count. The
                // rest after the prefix, with leading underscores trimmed, must parse as an int.
                // "TON_3" and "TON3" both yield 3, and "TONx" is skipped. A bare "TON" leaves an
                // empty rest that does not parse, so it adds no suffix.
                if (varName.StartsWith(name, StringComparison.OrdinalIgnoreCase))
                {
                    int idx;
                    if (int.TryParse(varName.Substring(name.Length).TrimStart('_'), out idx))
                    {
                        indices.Add(idx);
                    }
                }
            }
        }

    }
    #endregion        
}
