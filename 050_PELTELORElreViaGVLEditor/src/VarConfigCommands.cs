#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.GVLEditor
{
    /// <summary>
    /// Adds a VAR_CONFIG declaration to the focused global variable list for each incompletely
    /// addressed variable found in instances outside this list's own path.
    /// </summary>
    [TypeGuid("{6CA69045-2E11-409D-B160-81EF1D7705F8}")]
    [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
    public class AddAllInstancePathsVarConfig : IStandardCommand
    {
        /// <summary>
        /// Batch command path; ExecuteBatch takes no further arguments.
        /// </summary>
        static readonly string[] BATCH_COMMAND = new string[] { "var_config", "addallinstpaths" };

        #region IBatchableCommand Members

        public string[] CreateBatchArguments()
        {
            // The command takes no arguments, so an empty array is returned.
            return new string[] { };
        }

        #endregion

        #region ICommand Members

        public void AddedToUI() { }

        public void RemovedFromUI() { }

        public Guid Category
        { get { return GVLCommonCommands.TheGuid; } }
        public string Name
        { get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Command_AddAllInstancePathsVarCfg_Name"); } }
        public string Description
        { get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Command_AddAllInstancePathsVarCfg_Desc"); } }
        public string ToolTipText { get { return Description; } }
        public Icon SmallIcon { get { return null; } }
        public Icon LargeIcon { get { return SmallIcon; } }
        /// <summary>
        /// Same condition as IsVisible: a focused list editor whose object is not being edited
        /// elsewhere.
        /// </summary>
        public bool Enabled { get { return (Common.FocusedGVLEditor != null) && !Common.IsPersistentObjectEdited; } }
        public bool IsVisible(bool bContextMenu)
        {
            return (Common.FocusedGVLEditor != null) && !Common.IsPersistentObjectEdited;
        }

        #endregion

        #region IBatchOnlyCommand Members

        public string[] BatchCommand { get { return BATCH_COMMAND; } }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");
            // Any argument is rejected, because the command defines none.
            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 0);

            GVLEditor editor = Common.FocusedGVLEditor;
            if (editor == null)
                return;

            // Look for application
            // HINT: IEC Editor is actually (indirectly) a IProductSpecificModification, but in case we just have standard ElreVia with GVLEditor plugin
            // it does not work (additionally, we would have a dependency to IECTextEditor)
            Guid theProductModification = Guid.Empty;
            // Walk up the parent chain from the edited list until an application object is found.
            Guid curObject = editor.ObjectGuid;
            while (curObject != Guid.Empty)
            {
                IMetaObjectStub curObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(editor.ProjectHandle, curObject);
                if (typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(curObjectStub.ObjectType))
                {
                    theProductModification = curObjectStub.ObjectGuid;
                    break;
                }
                else
                    curObject = curObjectStub.ParentObjectGuid;
            }
            // Without an enclosing application there is no compile context to search.
            if (theProductModification == Guid.Empty)
                return; // no operation possible, since we neither have a project nor a plc. Just a GVL

            ICompileContext4 compileContext = APEnvironment.LanguageModelMgr.GetCompileContext(theProductModification) as ICompileContext4;
            IPreCompileContext preContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(theProductModification);
            // Data from an outdated compile would give wrong paths, so the user is told to compile
            // first.
            if ((compileContext == null) || ((compileContext is ICompileContext5) && !(compileContext as ICompileContext5).IsUpToDate(out bool state)))
            {
                string sText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Query_ProjectNeedsToBeCompiled");
                APEnvironment.MessageService.Information(sText, "Query_ProjectNeedsToBeCompiled");
                // no info available
                return;
            }
            if (preContext == null) // should only be the case, if we only have a VISU extension and nothing else
                return;

            // just take the global signature, no need to take SPS PLC signature which is relevant for instance paths of GVLs, if we open them from POUs.
            ISignature signature = preContext.GetSignature(editor.ObjectGuid);
            if (signature == null)
                return;

            List<MyVarConfigDeclaration> newDecls = new List<MyVarConfigDeclaration>();

            // we need to take all variablenames for possible conflict resolution. #23824
            // Case: User already declared Instance_xxxProxyExt with some address.
            // In this case we do not want to collide here and overwrite it. So we will take that name instead.
            LList<string> existingNames = new LList<string>();
            foreach (IVariable curVar in signature.All)
                existingNames.Add(curVar.Name);

            // Upper-cased to compare without case; the dot stops a list named ABC from matching
            // paths that begin with ABCD.
            string instPathPrefix = signature.Name.ToUpperInvariant() + ".";
            // Only signatures kept for online use are searched.
            foreach (ISignature curSignature in compileContext.AllSignatures)
                if (curSignature.GetFlag(SignatureFlag.KeepOnline))
                {
                    IVariable[] foundVar = null;
                    ISignature[] foundSignature = null;
                    IVariable[] foundVars = curSignature.All;

                    // Note: We want absolute instance paths here (e.g. if we add curSignature to a NetVar list as additional send port, then the path would be what this loop creates)
                    string[] instPaths = null;
                    // The extended overload gives absolute paths that include exec-as instances.
                    if (compileContext is ICompileContext8 contextEx8)
                        instPaths = contextEx8.InstancePaths(curSignature, out foundVar, out foundSignature, useForNetVarInfo: true, syncPathAllowed: false, includeExecAs: true);
                    else
                        instPaths = compileContext.InstancePaths(curSignature, ref foundVar, ref foundSignature);

                    // A variable whose address is null or complete needs no configuration.
                    for (int k = 0; k < foundVars.Length; ++k)
                    {
                        if ((foundVars[k].Address != null) && foundVars[k].Address.Incomplete)
                        {
                            // iterate through all instance paths
                            for (int i = 0; i < instPaths.Length; i++)
                            {
                                // no need to create instance path variable, if we are on the same PLC
                                if (!instPaths[i].ToUpperInvariant().StartsWith(instPathPrefix))
                                {
                                    // Example: path PLC_PRG.fb1 and variable xIn give
                                    // PLC_PRG.fb1.xIn.
                                    string fullName = instPaths[i] + "." + foundVars[k].Name;
                                    // existingNames comes from the list's own variables, so a path
                                    // declared there already is skipped.
                                    if (!existingNames.Contains(fullName.ToUpper()))
                                    {
                                        // we got no direct information from LM, whether a name stands for an InstancePath or not.
                                        // To be sure that we really can set this flag, we check for names here.
                                        uint uiNumber = 0;
                                        // Example: xIn gives __mapxIn_0, then __mapxIn_1 if that
                                        // name is already in the signature.
                                        string newName = "__map" + foundVars[k].Name + "_" + uiNumber;
                                        while (curSignature[newName] != null)
                                        {
                                            uiNumber++;
                                            newName = "__map" + foundVars[k].Name + "_" + uiNumber;
                                        }
                                        // Declarations are collected first and applied only once
                                        // the list object is fetched for change.
                                        newDecls.Add(new MyVarConfigDeclaration(fullName, foundVars[k], newName));
                                    }
                                }
                            }
                        }
                    }
                }


            if (newDecls.Count == 0)
                return;

            // Returns null when the list cannot be modified now, and the collected declarations
            // are dropped.
            IMetaObject gvlObjectM = Common.GetGVLObjectEditedToModify();
            if (gvlObjectM == null)
                // we got probably the current Editor, so
                // check if we want to modify
                return;
            // Note: If we modify the gvlObjectM, we will have get the editor not focused, anymore,
            // so we could apply the changes only after setting the MetaObject.

            IVarDeclObject ivdo = (gvlObjectM.Object as GVLObject.IGVLObject).Interface;
            if (ivdo == null)
                return;

            foreach (MyVarConfigDeclaration decl in newDecls)
                ivdo.Declare(decl);

            // Changes are declared on the object first and stored afterwards, because storing may
            // move focus away from the editor.
            APEnvironment.ObjectMgr.SetObject(gvlObjectM, true, editor);

            // Reload shows the stored declarations in the editor.
            editor.Reload();
        }

        #endregion
    }

    /// <summary>
    /// Declaration handed to the list: its name is the full instance path and its address is taken
    /// from the found variable.
    /// </summary>
    internal class MyVarConfigDeclaration : IVarDeclaration3
    {
        #region fields

        private string _stInstancePath = null;
        private IVariable _var = null;
        private string _stName = null;

        #endregion

        internal MyVarConfigDeclaration(string stInstancePath, IVariable var, string stName)
        {
            _stInstancePath = stInstancePath;
            _var = var;
            _stName = stName;
        }

        #region IVarDeclaration Members

        public string[] Pragmas
        {
            get
            {
                return null;
            }
        }

        public VarDeclarationScope Scope
        {
            get
            {
                return VarDeclarationScope.VarConfig;
            }
        }

        public string Name
        {
            get
            {
                // Returns the full instance path; the generated __map name in _stName is not used
                // by any member shown here.
                return _stInstancePath;
            }
        }

        public string Type
        {
            get
            {
                // Falls back to BOOL when the variable has no type.
                return (_var.Type != null) ? _var.Type.ToString() : "BOOL";
            }
        }

        public string InitValue
        {
            get
            {
                return (_var.Initial != null) ? _var.Initial.ToString() : null;
            }
        }

        public string Address
        {
            get
            {
                // Not null, because only variables with an address are passed in.
                return _var.Address.ToString();
            }
        }

        public string Comment
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InstPathCommentVarConfig");
            }
        }

        public VarDeclarationFlags Flags
        {
            get
            {
                return (VarDeclarationFlags)0;
            }
        }

        #endregion
        #region IVarDeclaration2 Members

        public bool Implicit
        {
            get { return false; }
        }

        #endregion
        #region IVarDeclaration3 Members

        public bool InstancePath
        {
            // Marks the name as an instance path rather than a plain identifier.
            get { return true; }
        }

        #endregion
    }
}
