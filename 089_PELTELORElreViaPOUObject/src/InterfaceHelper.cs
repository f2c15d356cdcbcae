namespace PELTELOR.ElreVia.POUObject
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Text;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.GVLObject;
    using PELTELOR.ElreVia.ImplementationObject;
    using PELTELOR.ElreVia.InterfaceObject;
    using PELTELOR.ElreVia.MethodObject;
    using PELTELOR.ElreVia.PlcLogicObject;
    using PELTELOR.ElreVia.PropertyObject;
    using PELTELOR.ElreVia.STObject;
    using PELTELOR.ElreVia.VarDeclObject;

    /// <summary>
    /// Token class for accessing helper functions to complete interfaces of function blocks
    /// </summary>
    static class InterfaceHelper
    {

        private static Guid GUID_ST_IMPLEMENTATION = new Guid(0x3b83b776, 0xfb25, 0x43b8, 0x99, 0xf2, 0x3c, 0x50, 0x7c, 0x91, 0x43, 0xfc);

        #region InterfaceQuickFixHelper
        /// <summary>
        /// Complete the interface methods for a certain pou meta object stub
        /// </summary>
        /// <param name="signNew"></param>
        /// <param name="implfactory"></param>
        /// <param name="mosPOUToComplete"></param>
        /// <returns></returns>
        internal static bool CompleteInterfaceMethods(ISignature2 signNew, IImplementationObjectFactory implfactory, IMetaObjectStub mosPOUToComplete)
        {
            // The stub is the block that receives new objects, so nothing can proceed without it.
            if (mosPOUToComplete == null)
                throw new ArgumentNullException("mosPOUToComplete");

            // getting requred information
            Guid objParent = Guid.Empty;
            if (mosPOUToComplete.ParentObjectGuid != Guid.Empty)
            {
                IMetaObjectStub stubParent = APEnvironment.ObjectMgr.GetMetaObjectStub(mosPOUToComplete.ProjectHandle, mosPOUToComplete.ParentObjectGuid);
                System.Diagnostics.Debug.Assert(stubParent != null);
                // Only an application or plc logic parent selects a compile context; any other
                // parent leaves the empty guid, which selects the default context.
                if (typeof(IApplicationObject).IsAssignableFrom(stubParent.ObjectType))
                    objParent = stubParent.ObjectGuid;
                else if (typeof(IPlcLogicObject).IsAssignableFrom(stubParent.ObjectType))
                    objParent = stubParent.ObjectGuid;
            }

            IPreCompileContext comcon = APEnvironment.LanguageModelMgr.GetPrecompileContext(objParent);
            if (comcon == null)
                return false;

            // recreate signature to have a ISignature2 instance
            if (signNew == null)
            {
                // Rebuilds the signature from the compile context when the caller passed none or
                // one that is not an ISignature2.
                signNew = comcon.GetSignature(mosPOUToComplete.ObjectGuid) as ISignature2;
                if (signNew == null)
                    return false;
            }

            // The block being completed is also the original at the top level; signOrg and
            // comconOrg stay fixed through all recursion while sign and comcon move to bases.
            return CompleteFBInterfaceMethods(signNew, comcon, signNew, comcon, implfactory, mosPOUToComplete);
        }

        /// <summary>
        /// Complete the methods defined by one interface of one pou
        /// 
        /// called recursively, will get called once for every parent interface
        /// </summary>
        /// <param name="sign"></param>
        /// <param name="comcon"></param>
        /// <param name="signOrg"></param>
        /// <param name="comconOrg"></param>
        /// <param name="implfactory"></param>
        /// <param name="mosPOUToComplete"></param>
        /// <returns></returns>
        private static bool CompleteFBInterfaceMethods(ISignature2 sign, IPreCompileContext comcon, ISignature signOrg, IPreCompileContext comconOrg, IImplementationObjectFactory implfactory, IMetaObjectStub mosPOUToComplete)
        {
            // Starts a fresh visited set of blocks for one completion run.
            return CompleteFBInterfaceMethods(new Dictionary<ISignature, object>(), sign, comcon, signOrg, comconOrg, implfactory, mosPOUToComplete);
        }

        /// <summary>
        /// Complete the methods defined by one interface of one pou
        /// 
        /// called recursively, will get called once for every parent interface
        /// </summary>
        /// <param name="htRecursionCheckBaseSignature"></param>
        /// <param name="sign"></param>
        /// <param name="comcon"></param>
        /// <param name="signOrg"></param>
        /// <param name="comconOrg"></param>
        /// <param name="implfactory"></param>
        /// <param name="mosPOUToComplete"></param>
        /// <returns></returns>
        private static bool CompleteFBInterfaceMethods(Dictionary<ISignature, object> htRecursionCheckBaseSignature, ISignature2 sign, IPreCompileContext comcon, ISignature signOrg, IPreCompileContext comconOrg, IImplementationObjectFactory implfactory, IMetaObjectStub mosPOUToComplete)
        {
            bool changed = false;
            // Shared by all interfaces of this block only, so an interface reached through two
            // implemented interfaces is completed once; a base block starts its own fresh set.
            Dictionary<ISignature, object> htRecursionCheckOriginal = new Dictionary<ISignature, object>();

            // complete methods, properties, etc...
            IExpression[] aexpInterfaces = sign.InterfaceExpressions;
            // Marks this block as visited for the whole base chain, so a cyclic or repeated
            // EXTENDS chain ends at the ContainsKey check below instead of looping.
            htRecursionCheckBaseSignature.Add(sign, sign);

            foreach (IExpression exp in aexpInterfaces)
            {
                changed |= CompleteInterfaceMethods(exp, sign, comcon, signOrg, comconOrg, implfactory, mosPOUToComplete, htRecursionCheckOriginal);

                // With no factory the caller only wants to know whether anything is missing, so
                // the first change is enough and the walk stops early.
                if (changed && implfactory == null)
                {
                    return changed;
                }
            }
            // check interfaces of the superclass

            // try to get signature of base function block
            IExpression expBase = sign.BaseExpression;
            if (expBase != null)
            {
                // A scope for the empty guid lets the base expression be resolved by its global
                // name.
                IPrecompileScope2 pcsGlobal = comcon.CreatePrecompileScope(Guid.Empty) as IPrecompileScope2;
                ISignature2 signBase = pcsGlobal.FindSignatureGlobal(expBase) as ISignature2;

                if (signBase != null)
                {
                    // The base was already visited further down this chain, so recursing again
                    // would never end.
                    if (htRecursionCheckBaseSignature.ContainsKey(signBase))
                        return changed;

                    // find precompile context conresponding to the signature, it is not the same as comcon!
                    IPreCompileContext comconBase = comcon;   // use same context as before as default
                    // A base block from a library must be read through that library's context; a
                    // signature with an empty library path keeps the current one.
                    if (signBase.LibraryPath != String.Empty)
                    {
                        // the base signature is in the library, and we need the context of the library.
                        foreach (IPreCompileContext comconCurrentLib in APEnvironment.LanguageModelMgr.LibraryContexts)
                        {
                            // cant do orgname nor id comparison, but path should do fine
                            if (comconCurrentLib.LibraryPath == signBase.LibraryPath)
                                comconBase = comconCurrentLib;
                        }
                    }

                    // call recursively to refactor interface methods of base function block
                    changed |= CompleteFBInterfaceMethods(htRecursionCheckBaseSignature, signBase, comconBase, signOrg, comconOrg, implfactory, mosPOUToComplete);
                }
            }

            return changed;
        }

        /// <summary>
        /// This methods checkes the implementation from which we want to complete interface methods.
        /// If it is a interface itself this methods makes the actual call to refactor this interface (recursive call) .
        /// </summary>
        /// <param name="exp"></param>
        /// <param name="sign"></param>
        /// <param name="comcon"></param>
        /// <param name="signOrg"></param>
        /// <param name="comconOrg"></param>
        /// <param name="implfactory"></param>
        /// <param name="mosPOUToComplete"></param>
        /// <param name="htRecursionCheck"></param>
        /// <returns></returns>
        private static bool CompleteInterfaceMethods(IExpression exp, ISignature sign, IPreCompileContext comcon, ISignature signOrg, IPreCompileContext comconOrg, IImplementationObjectFactory implfactory, IMetaObjectStub mosPOUToComplete, Dictionary<ISignature, object> htRecursionCheck)
        {
            // try to find interface signature
            ISignature signInterface = FindInterfaceSignature(exp, comcon);

            // if implements clause is not ok, no compile context is returned. Just
            // return to avoid null reference exceptions.
            if (signInterface == null)
                return false;

            // merge methods, properties, etc...
            try
            {
                // Any exception while completing one interface is swallowed so the other
                // interfaces and the base chain are still processed; this interface then counts as
                // unchanged.
                return CompleteInterfaceMethods(signInterface, sign, comcon as IPreCompileContext3, signOrg, comconOrg, implfactory, mosPOUToComplete, htRecursionCheck);
            }
            catch
            {
                //do nothing
            }
            return false;
        }

        private static bool CompleteInterfaceMethods(ISignature signInterface, ISignature signMy, IPreCompileContext3 precomMy, ISignature signOrg, IPreCompileContext precomOrg, IImplementationObjectFactory implfactory, IMetaObjectStub mosPOUToComplete, Dictionary<ISignature, object> htRecursionCheck)
        {
            // Registered before any check so an interface reached again through a parent interface
            // is skipped.
            if (htRecursionCheck.ContainsKey(signInterface))
                return false;

            htRecursionCheck.Add(signInterface, null);
            bool changed = false;

            if (signInterface == null)
                return changed;

            if (signInterface.POUType != Operator.Interface)
                return changed;

            // we do not want interfaces from the standard since they create too many methods
            if (GetProjectHandleById(signInterface.LibraryPath) == -1)
                return changed;

            IPreCompileContext precomInterface = APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(signInterface);

            // adding methods and properties of super interfaces
            ISignature2 iSign2 = signInterface as ISignature2;
            // Parent interfaces are completed first, against the same target block.
            if (iSign2 != null && iSign2.BaseExpression != null) // for interfaces there will be no base expression
            {
                changed |= CompleteInterfaceMethods(iSign2.BaseExpression, signMy, (IPreCompileContext)precomMy, signOrg, precomOrg, implfactory, mosPOUToComplete, htRecursionCheck);

                if (changed && implfactory == null)
                    return changed;
            }
            if (iSign2 != null && iSign2.InterfaceExpressions != null)
            {
                foreach (IExpression exp in iSign2.InterfaceExpressions)
                {
                    changed |= CompleteInterfaceMethods(exp, signMy, (IPreCompileContext)precomMy, signOrg, precomOrg, implfactory, mosPOUToComplete, htRecursionCheck);

                    if (changed && implfactory == null)
                        return changed;
                }
            }

            ISignature[] asignAll = precomInterface.GetSubSignatures(signInterface.ObjectGuid);
            ISignature[] asignAtCompleteMy = precomMy.GetSubSignatures(signMy.ObjectGuid);
            ISignature[] asignAtCompleteOrg = null;
            // When the block being completed is the one declaring the interface, the same list
            // would be read twice, so it stays null and every method counts as missing.
            if (!Object.ReferenceEquals(signOrg, signMy)) // avoid using it more than once in case of SELF
                asignAtCompleteOrg = precomOrg.GetSubSignatures(signOrg.ObjectGuid);

            // if we are acting on the original fb (so it is view when an interface is being added, org= my) then we should not step brutally into constraints
            // this is only done for 8 fbs
            bool bIn8Mode = Common.CheckPackModeNon8(mosPOUToComplete);

            // create properties
            foreach (IVariable variable in signInterface.All)
            {
                // Only property variables produce property objects; plain members are skipped.
                if (!variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                {
                    continue;
                }
                // Accessors are found by these generated names, compared without case; a property
                // gets only the accessors the interface itself declares.
                string stGetName = String.Format("__Get{0}", variable.Name);
                string stSetName = String.Format("__Set{0}", variable.Name);
                ISignature signGet = null;
                ISignature signSet = null;
                foreach (ISignature sign in asignAll)
                {
                    if (String.Compare(sign.Name, stGetName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        signGet = sign;
                    }
                    if (String.Compare(sign.Name, stSetName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        signSet = sign;
                    }
                }
                // calculate comment
                string stComment = "";
                if (!String.IsNullOrEmpty(variable.Comment))
                {
                    // The variable comment is copied into the declaration as an ST block comment.
                    stComment = String.Format("(*{0}*)\n", variable.Comment);
                }

                // create Scope for property typename
                IPrecompileScope3 pcsInterface = null;
                if (precomInterface != null)
                {
                    pcsInterface = precomInterface.CreatePrecompileScope(Guid.Empty) as IPrecompileScope3;
                }

                string stMonitoring = String.Empty;
                if (bIn8Mode && variable.HasAttribute(CompileAttributes.ATTRIBUTE_MONITORING) &&
                    variable.GetAttributeValue(CompileAttributes.ATTRIBUTE_MONITORING) == CompileAttributes.ATTRIBUTEVALUE_CALL)
                {
                    // The monitoring attribute is copied only in the mode given by the pack mode
                    // check, and only for the value 'call'.
                    stMonitoring = "{attribute 'monitoring' := 'call'}\n";
                }

                // We CANNOT USE THE BOOLEAN of SIGNATURE here because it does not work for base function blocks. If anything, the error has to be moved to the signature itself.
                bool bImplementationOfBaseExist = SignatureDumper.BaseImplementationExists(signOrg as ISignature2, variable, precomOrg as IPreCompileContext2);
                // error if base implementation exists, warning otherwise
                string stError = String.Empty;
                if ( bImplementationOfBaseExist )
                    stError = "{error '" + APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyImplementationError") + "'}\r\n";
                else                
                    stError = "{warning '" + APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyImplementationWarning") + "'}\r\n";

                string ns = precomMy.GetNamespaceOfLibrary(precomInterface, null);
                string stPropertyText = String.Format("{3}{4}{0}PROPERTY {1} : {2}\n", stComment, variable.OrgName, SignatureDumper.GetTypeText(variable.Type, pcsInterface, precomInterface as IPreCompileContext2, ns), stMonitoring, stError);

                // use original name here? if it is capital, we will not get any change to be problematic
                //. Methods will use OrgName itself. Also must be used in GetProperty below
                if (implfactory == null)
                    return true;
                CreatePropertyObject(precomMy, signMy, variable.OrgName, stPropertyText, signGet != null, signSet != null, implfactory, mosPOUToComplete);
                // A property counts as a change even if it already existed on the block.
                changed = true;
            }

            // create methods
            foreach (ISignature signMethod in asignAll)
            {
                try
                {
                    bool bMissing = true;
                    if (asignAtCompleteOrg != null)
                    {
                        foreach (ISignature sign in asignAtCompleteOrg)
                        {
                            // Methods are matched by exact name here, unlike the case-insensitive
                            // accessor lookup above.
                            if (signMethod.Name == sign.Name)
                            {
                                bMissing = false;
                                break;
                            }
                        }
                    }
                    if (bMissing)
                    {
                        // filter generated functions of base interface
                        // (properties, gets, sets, queues etc)
                        if (signMethod.Name.StartsWith("__"))
                        {
                            continue;
                        }

                        IPOUMethodObject pm = APEnvironment.CreatePOUMethodObject();
                        ITextVarDeclObject ivdo = pm.Interface as ITextVarDeclObject;
                        if (ivdo == null)
                        {
                            continue;
                        }

                        string ns = precomMy.GetNamespaceOfLibrary(precomInterface, null);
                        ivdo.TextDocument.Text = SignatureDumper.Dump(signOrg as ISignature2, signMethod as ISignature2, precomInterface as IPreCompileContext2, ns);
                        changed = true;

                        // ... and implementation
                        if (implfactory != null)
                        {
                            IImplementationObject ido = implfactory.Create();
                            if (ido == null)
                            {
                                // Without an implementation object no further method can be built,
                                // so the loop ends.
                                break;
                            }
                            else
                            {
                                pm.Implementation = ido;
                            }
                        }
                        else
                            return changed;

                        try
                        {
                            APEnvironment.ObjectMgr.AddObject(mosPOUToComplete.ProjectHandle, mosPOUToComplete.ObjectGuid, Guid.NewGuid(), pm, signMethod.OrgName, -1);
                        }
                        catch (ObjectNameNotUniqueException)
                        {
                            // A sub-object with this name already exists, so it is left as is and
                            // the next method is tried.
                            continue;
                        }
                        catch (Exception e)
                        {
                            Debug.Assert(false, e.ToString());
                            break;
                        }
                    }
                }
                catch
                {
                }
            }

            return changed;
        }

        private static ISignature FindInterfaceSignature(IExpression exp, IPreCompileContext comconMy)
        {
            ISignature signInterface = null;

            IPrecompileScope2 pcsMy = comconMy.CreatePrecompileScope(Guid.Empty) as IPrecompileScope2;
            if (pcsMy == null)
                return null;

            ISignature signInterfaceMaybe = pcsMy.FindSignatureGlobal(exp);

            if (signInterfaceMaybe != null &&
                signInterfaceMaybe.POUType == Operator.Interface)
            {
                signInterface = signInterfaceMaybe;
            }

            return signInterface;
        }

        /// <param name="stId"></param>
        /// <returns>
        /// returns -1 if the project with id=stId cannot be found,
        /// returns primarhandle if path is null
        /// </returns>
        private static int GetProjectHandleById(string stId)
        {
            // A null or empty id means the primary project, so its handle is returned.
            if (stId == null || stId == string.Empty)
            {
                return APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
            foreach (IProject project in APEnvironment.Engine.Projects.Projects)
            {
                if (String.Compare(project.Id, stId, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return project.Handle;
                }
            }
            // No loaded project has this id, compared without case.
            return -1;
        }

        private static IPropertyObject CreatePropertyObject(IPreCompileContext3 precom, ISignature signParent, string stName, string stText, bool bGet, bool bSet, IImplementationObjectFactory implfactory, IMetaObjectStub mosPOUToComplete)
        {
            Guid guExist = Guid.Empty;
            IPropertyObject o = null;
            foreach (Guid guCur in mosPOUToComplete.SubObjectGuids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mosPOUToComplete.ProjectHandle, guCur);
                // An existing property with the same name is reused, so only its accessors are
                // added and its declaration text is left alone.
                if (mos.Name == stName && typeof(IPropertyObject).IsAssignableFrom(mos.ObjectType))
                {
                    o = APEnvironment.ObjectMgr.GetObjectToRead(mosPOUToComplete.ProjectHandle, guCur) as IPropertyObject;
                    guExist = guCur;
                    break;
                }
            }
            if (o == null)
            {
                o = APEnvironment.CreatePropertyObject();
                if (!(o.Interface is ITextVarDeclObject)) { return null; }
                ((ITextVarDeclObject)o.Interface).TextDocument.Text = stText;
            }
            IPropertyAccessorObject get = null;
            if (bGet)
            {
                get = APEnvironment.CreatePropertyAccessorObject();
                get.IsGetAccessor = true;
                IImplementationObject ido = implfactory.Create();
                if (ido != null)
                {
                    get.Implementation = ido;
                    ((get.Interface as ITextVarDeclObject)).TextDocument.Text = "VAR\r\nEND_VAR\r\n";
                }
                else
                {
                    // An accessor without an implementation object is not added.
                    get = null;
                }
            }
            IPropertyAccessorObject set = null;
            if (bSet)
            {
                set = APEnvironment.CreatePropertyAccessorObject();
                set.IsGetAccessor = false;
                IImplementationObject ido = implfactory.Create();
                if (ido != null)
                {
                    set.Implementation = ido;
                    ((set.Interface as ITextVarDeclObject)).TextDocument.Text = "VAR\r\nEND_VAR\r\n";
                }
                else
                {
                    set = null;
                }
            }
            try
            {
                Guid guProp = Guid.Empty;
                if (guExist != Guid.Empty)
                {
                    guProp = guExist;
                }
                else
                {
                    guProp = APEnvironment.ObjectMgr.AddObject(mosPOUToComplete.ProjectHandle, mosPOUToComplete.ObjectGuid, Guid.NewGuid(), o, stName, -1);
                }
                if (get != null)
                {
                    try
                    {
                        APEnvironment.ObjectMgr.AddObject(mosPOUToComplete.ProjectHandle, guProp, Guid.NewGuid(), get, "Get", -1);
                    }
                    catch (ObjectNameNotUniqueException)
                    {
                    }
                }
                if (set != null)
                {
                    APEnvironment.ObjectMgr.AddObject(mosPOUToComplete.ProjectHandle, guProp, Guid.NewGuid(), set, "Set", -1);
                }
            }
            catch (ObjectNameNotUniqueException)
            {
            }
            return o;
        }
        #endregion
    }
}
