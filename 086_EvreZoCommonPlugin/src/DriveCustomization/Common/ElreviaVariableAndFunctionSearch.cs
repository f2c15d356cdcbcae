/*
 * Builds, for one device's application, a browsable tree of POUs and variables and a list of
 * function block signatures, then marks tree items as shown or hidden by type. The search object
 * looks up the application object once in its constructor. GetFunctions fills Functions from the
 * precompile context. GetPouVariableHierarchy collects CFC and ST POUs reached from task calls,
 * adds one nested level of POUs found as variable types of ST POUs, sorts, and puts global
 * variable lists in front. The filter methods change ShowTreeItem flags in place, so they only
 * have an effect once the lists are filled. SignatureVariableWrapper resolves a dotted instance
 * name against a list of signatures and derives its type, flags and initial value text.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TextList;
using EvreZo.Common.PouTreeBrowser;
using EvreZo.Common.SoftParameters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvreZo.Common.Plugin.DriveCustomization.Common
{
    /// <summary>
    /// Holds the two result lists between calls; each fill method clears its list first, so calling
    /// it again rebuilds the list rather than appending to it.
    /// </summary>
    public class ElreviaVariableAndFunctionSearch
    {
        /// <summary>
        /// Top-level tree items: after GetPouVariableHierarchy, the global variable items come
        /// first, followed by the POU collections sorted by InstanceType.
        /// </summary>
        private List<IPouTreeItem> variableCollections = new List<IPouTreeItem>();
        /// <summary>
        /// Function block signatures filled by GetFunctions and flagged by FilterFunctions.
        /// </summary>
        private List<SignatureWrapper> functions = new List<SignatureWrapper>();
        private int projectHandle;
        private IDeviceObject deviceObject;
        /// <summary>
        /// Derived from projectHandle and deviceObject in the constructor; its
        /// MetaObject.ObjectGuid keys most helper lookups, and its ApplicationGuid keys the
        /// precompile context.
        /// </summary>
        private IApplicationObject applicationObject;

        /// <summary>
        /// Set to true by the constructor. When false, FilterFunctions and FilterCollection mark
        /// every item as shown instead of testing its type.
        /// </summary>
        public bool FilterResults { get; set; }

        /// <summary>
        /// Returns the live list rather than a copy, so the filter and lookup methods see whatever
        /// the caller changes in it.
        /// </summary>
        public List<IPouTreeItem> VariableCollections
        {
            get
            {
                return variableCollections;
            }
        }

        public List<SignatureWrapper> Functions
        {
            get
            {
                return functions;
            }
        }

        /// <summary>
        /// Resolves the application object here, so every later call works on the application that
        /// belonged to the device at construction time.
        /// </summary>
        public ElreviaVariableAndFunctionSearch(int projectHandle, IDeviceObject deviceObject)
        {
            FilterResults = true;
            this.projectHandle = projectHandle;
            this.deviceObject = deviceObject;
            this.applicationObject = ElreviaObjectHelper.GetApplicationObjectForDevice(projectHandle, deviceObject);
        }

        /// <summary>
        /// Walks every signature known to the precompile context. It keeps only function block
        /// declarations that have at least one output and whose name has no double underscore and
        /// that lack a "hide" attribute. For example, a function block with no outputs is left out.
        /// </summary>
        public void GetFunctions()
        {
            functions.Clear();
            // The precompile context is keyed by the online application GUID, so the application
            // object must also implement IOnlineApplicationObject.
            IPreCompileContext preCompileContext = SystemInstances.LanguageModelMgr.GetPrecompileContext(((IOnlineApplicationObject)applicationObject).ApplicationGuid);

            foreach (ISignature signature in preCompileContext.AllSignatures)
            {
                if (signature.Name.Contains("__"))
                {
                    continue;
                }

                if (signature.Attributes.Length > 0 && signature.Attributes.Contains("hide"))
                {
                    continue;
                }

                // Only function block declarations are kept, and only those with outputs; any
                // other POU type is skipped.
                if (signature.POUType == Operator.FbDecl)
                {
                    if (signature.Outputs.Length > 0)
                    {
                        functions.Add(new SignatureWrapper(signature));
                    }
                }
            }


            // Any exception raised while sorting is swallowed, and the list keeps whatever order
            // it has at that point.
            try { functions.Sort((s1, s2) => s1.InstanceName.CompareTo(s2.InstanceName)); }
            catch { }
        }

        /// <summary>
        /// First collects the POUs called by tasks, then adds nested POUs to each ST item, then
        /// sorts, and inserts the global variables last. Any exception ends the whole build
        /// silently. The list may then hold only part of the tree, for example without the global
        /// variables, because they are added last.
        /// </summary>
        public void GetPouVariableHierarchy()
        {
            try
            {
                VariableCollections.Clear();

                // Searches start from the device's stub, so only objects nested somewhere below
                // the device are found.
                IMetaObjectStub applicationObjectMetaStub = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, deviceObject.MetaObject.ObjectGuid);

                // Only CFC elements of this kind of call become child collections, both in the
                // task POUs and in the nested POUs.
                List<KindOfCall> kindOfCalls = new List<KindOfCall>() { KindOfCall.FunctionBlock};

                List<IMetaObjectStub> taskMetaObjects = GetTaskCallObjects(applicationObjectMetaStub);

                GetTaskPous(applicationObjectMetaStub, taskMetaObjects, kindOfCalls);

                

                // Runs over top-level items only. The children it adds are not visited again, so
                // nesting stops one level below the task POUs.
                foreach(IPouTreeItem variableCollect in VariableCollections)
                {
                    GetStCFCObjects(applicationObjectMetaStub, kindOfCalls, variableCollect);
                }

               

                // Sorting happens before the global variables are inserted, so those stay in front
                // in their own order.
                try {  VariableCollections.Sort((s1, s2) => s1.InstanceType.CompareTo(s2.InstanceType)); }
                catch { }

                // Get Global Var List
                GetGlobalVars(this.applicationObject.MetaObject.ObjectGuid);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Sorts the global variable items by name and puts them in front of the existing items.
        /// For example, with POU items [A, B] and globals [G2, G1], the result is [G1, G2, A, B].
        /// </summary>
        private void GetGlobalVars(Guid applicationGuid)
        {
            List<IPouTreeItem> globalVars = ElreviaObjectHelper.GetGlobalVarSignatures(applicationGuid, true);
            try { globalVars.Sort((s1, s2) => s1.InstanceName.CompareTo(s2.InstanceName)); }
            catch { }
            VariableCollections.InsertRange(0, globalVars);
        }

        /// <summary>
        /// Only acts on ST items. For each variable of the item's type that is neither temporary
        /// nor hidden, it finds objects named like the variable's type. A CFC match becomes a child
        /// collection named by the variable, holding that POU's function block elements. An ST
        /// match becomes a childless collection named by the type. Both are appended to
        /// varCollection.Items.
        /// </summary>
        private void GetStCFCObjects(IMetaObjectStub metaObjectStub, List<KindOfCall> kindOfCalls, IPouTreeItem varCollection)
        {
            if (varCollection.ImplementationType == "ST")
            {
                // Check for other Pous
                SignatureVariableHelper signatureVariableHelper = new SignatureVariableHelper(applicationObject.MetaObject.ObjectGuid);
                bool is_a_function_block = false;

                PouVarCollection pouVarCollection = null;
                ISignature iSign = signatureVariableHelper.GetSignatureForType(varCollection.InstanceType);

                if (iSign != null)
                {
                    // Check Instances
                    
                    foreach (IVariable3 iVar in iSign.All)
                    {
                        // Temporary variables are skipped, so no child is added for them.
                        if (iSign.Temps.Contains(iVar))
                        {
                            continue;
                        }
                        if (!iVar.Attributes.Contains("hide"))
                        {

                            List<IMetaObjectStub> typeMetaObjectCollection = new List<IMetaObjectStub>();
                            // Name matching ignores case and searches the whole subtree below the
                            // device. Every object with that name adds its own child.
                            GetMetaObjectByName(metaObjectStub, iVar.Type.ToString(), typeMetaObjectCollection);

                            foreach (IMetaObjectStub typeMetaObject in typeMetaObjectCollection)
                            {
                                // The second embedded object type names the implementation
                                // language, so an object with fewer than two has no known language
                                // and is skipped.
                                if (typeMetaObject.EmbeddedObjectTypes.Length < 2)
                                {
                                    continue;
                                }
                                pouVarCollection = null;
                                if (typeMetaObject.EmbeddedObjectTypes[1].Name == "CFCImplementationObject" || typeMetaObject.EmbeddedObjectTypes[1].Name == "PageOrientedCFCImplementationObject")
                                {

                                    // Named after the POU type, but InstanceName becomes the
                                    // variable's declared name, so the child shows as the
                                    // instance.
                                    pouVarCollection = new PouVarCollection(typeMetaObject.Name, applicationObject.MetaObject.ObjectGuid);

                                    pouVarCollection.KindOfCall = "FunctionBlock";
                                    pouVarCollection.ImplementationType = "CFC";
                                    pouVarCollection.InstanceName = iVar.OrgName;

                                    // Get CFC Object
                                    IPOUObject3 pouObject = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, typeMetaObject.ObjectGuid).Object as IPOUObject3;
                                    ICFCImplementationObject impObj = pouObject.Implementation as ICFCImplementationObject;

                                    // Get CFC Item List
                                    IList<ICFCItem> items = impObj.Items;

                                    foreach (var obj in items)
                                    {
                                        // Only CFC elements whose kind of call is in kindOfCalls
                                        // become children; other CFC items are ignored.
                                        if (obj is ICFCElement3)

                                            if (kindOfCalls.Contains(((ICFCElement3)obj).KindOfCall))
                                            {
                                                CFCVarCollection impVarCollection = new CFCVarCollection((obj as ICFCElement3), metaObjectStub, applicationObject.MetaObject.ObjectGuid, kindOfCalls);

                                                // TreeParentItem is always linked. PouParentItem is
                                                // linked only when the element's instance is found
                                                // in the parent's type.
                                                is_a_function_block =  ElreviaObjectHelper.CheckParentTypeForInstance(this.applicationObject.MetaObject.ObjectGuid, impVarCollection.InstanceName, pouVarCollection.InstanceType);
                                                impVarCollection.TreeParentItem = pouVarCollection;

                                                if (is_a_function_block)
                                                    impVarCollection.PouParentItem = pouVarCollection;

                                                pouVarCollection.Items.Add(impVarCollection);
                                            }
                                    }

                                    // Children are sorted by instance name, and a failing
                                    // comparison is swallowed.
                                    try { pouVarCollection.Items.Sort((s1, s2) => s1.InstanceName.CompareTo(s2.InstanceName)); }
                                    catch { }
                                }

                                else if (typeMetaObject.EmbeddedObjectTypes[1].Name == "STImplementationObject")
                                {
                                    // An ST match stays a leaf whose InstanceName is the type
                                    // name, not the variable name.
                                    pouVarCollection = new PouVarCollection(typeMetaObject.Name, applicationObject.MetaObject.ObjectGuid);

                                    pouVarCollection.ImplementationType = "ST";
                                    pouVarCollection.InstanceName = typeMetaObject.Name;
                                }
                                if (pouVarCollection != null)
                                {
                                    // Linking back to varCollection lets FilterCollection walk up
                                    // from a matching variable to the top-level item.
                                    pouVarCollection.TreeParentItem =  varCollection ;

                                    if (is_a_function_block)
                                       pouVarCollection.PouParentItem = varCollection;

                                    varCollection.Items.Add(pouVarCollection);
                                }
                            }
                        }
                    }
                }
            }
        }

        

        /// <summary>
        /// For each task call, finds the objects with the same name below the device. A CFC POU
        /// becomes an expanded collection holding its function block elements. An ST POU becomes an
        /// expanded collection whose POUType comes from its signature. Both are added to
        /// VariableCollections. Nothing happens when metaObjectStub is null.
        /// </summary>
        private void GetTaskPous(IMetaObjectStub metaObjectStub, List<IMetaObjectStub> taskMetaObjects, List<KindOfCall> kindOfCalls)
        {
            if (metaObjectStub != null)
            {
                // Check for other Pous
                SignatureVariableHelper signatureVariableHelper = new SignatureVariableHelper(applicationObject.MetaObject.ObjectGuid);
                bool is_a_function_block = false;

                foreach (IMetaObjectStub pouMetaObject in taskMetaObjects)
                {
                    List<IMetaObjectStub> metaObjectCollection = new List<IMetaObjectStub>();
                    // The task call is matched to POUs by name alone, so a call named "Main" adds
                    // every object named "main" in any case, including duplicates.
                    GetMetaObjectByName(metaObjectStub, pouMetaObject.Name, metaObjectCollection);

                    foreach (IMetaObjectStub typeMetaObject in metaObjectCollection)
                    {
                        if (typeMetaObject.EmbeddedObjectTypes.Length < 2)
                        {
                            continue;
                        }

                        // Check if a CFC POU
                        if (typeMetaObject.EmbeddedObjectTypes[1].Name == "CFCImplementationObject" || typeMetaObject.EmbeddedObjectTypes[1].Name == "PageOrientedCFCImplementationObject")
                        {
                            PouVarCollection pouVarCollection = new PouVarCollection(typeMetaObject.Name, applicationObject.MetaObject.ObjectGuid);

                            // Top-level task POUs start expanded in the tree.
                            pouVarCollection.IsExpanded = true;
                            pouVarCollection.ImplementationType = "CFC";
                            pouVarCollection.InstanceName = typeMetaObject.Name;
                            pouVarCollection.KindOfCall = "FunctionBlock";

                            // Get CFC Object
                            IPOUObject3 pouObject = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, typeMetaObject.ObjectGuid).Object as IPOUObject3;
                            ICFCImplementationObject impObj = pouObject.Implementation as ICFCImplementationObject;

                            // Get CFC Item List
                            IList<ICFCItem> items = impObj.Items;


                            foreach (var obj in items)
                            {
                                if (obj is ICFCElement3)
                                {
                                    ICFCElement3 cfcElement = (obj as ICFCElement3);

                                    if (kindOfCalls.Contains(cfcElement.KindOfCall))
                                    {
                                        CFCVarCollection impVarCollection = new CFCVarCollection(cfcElement, metaObjectStub, applicationObject.MetaObject.ObjectGuid, kindOfCalls);
                                        

                                        // This check decides whether the element gets a POU
                                        // parent. The tree parent is set in every case.
                                        is_a_function_block = signatureVariableHelper.CheckParentTypeForInstance(impVarCollection.InstanceName, pouVarCollection.InstanceType);
                                        impVarCollection.TreeParentItem = pouVarCollection;

                                        if (is_a_function_block)
                                            impVarCollection.PouParentItem = pouVarCollection;

                                        // POUType is filled only when a signature exists for the
                                        // element's type; otherwise it keeps its default.
                                        ISignature functionSig = signatureVariableHelper.GetSignatureForType(impVarCollection.InstanceType);
                                        if (functionSig != null)
                                        {
                                            impVarCollection.POUType = functionSig.POUType.ToString();
                                        }


                                        pouVarCollection.Items.Add(impVarCollection);
                                    }
                                }
                            }

                            // A failure while sorting the children is ignored, and the collection
                            // is still added.
                            try { pouVarCollection.Items.Sort((s1, s2) => s1.InstanceName.CompareTo(s2.InstanceName)); }
                            catch { }

                            VariableCollections.Add(pouVarCollection);
                        }




                        // Check for ST Pous
                        if (typeMetaObject.EmbeddedObjectTypes[1].Name == "STImplementationObject")
                        {
                            PouVarCollection pouVarCollection = new PouVarCollection(typeMetaObject.Name, applicationObject.MetaObject.ObjectGuid);

                            // The signature is looked up by the object name. When there is none,
                            // POUType keeps its default.
                            ISignature functionSig = signatureVariableHelper.GetSignatureForType(typeMetaObject.Name);
                            if (functionSig != null)
                            {
                                pouVarCollection.POUType = functionSig.POUType.ToString();
                            }

                            pouVarCollection.IsExpanded = true;
                            pouVarCollection.ImplementationType = "ST";
                            pouVarCollection.InstanceName = typeMetaObject.Name;

                            
                            VariableCollections.Add(pouVarCollection);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects every TaskObject found anywhere below the given stub, then returns the direct
        /// sub-objects of each task, which are its task calls. The sub-objects of those calls are
        /// not visited.
        /// </summary>
        private List<IMetaObjectStub> GetTaskCallObjects(IMetaObjectStub metaObjectStub)
        {
            List<IMetaObjectStub> taskMetaObjects = new List<IMetaObjectStub>();
            GetMetaObjectsByType(metaObjectStub, "TaskObject", taskMetaObjects);
            List<IMetaObjectStub> taskCallIMetaObjectStub = new List<IMetaObjectStub>();

            foreach (IMetaObjectStub iMetaObjectStub in taskMetaObjects)
            {
                foreach (Guid guid in iMetaObjectStub.SubObjectGuids)
                {
                    IMetaObjectStub taskcallMetaObject = SystemInstances.ObjectMgr.GetMetaObjectStub(metaObjectStub.ProjectHandle, guid);
                    taskCallIMetaObjectStub.Add(taskcallMetaObject);
                }
            }
            return taskCallIMetaObjectStub;
        }

        /// <summary>
        /// Depth-first search that appends every sub-object whose name matches, ignoring case. It
        /// also searches below a match, so nested objects with the same name are added too. An
        /// exception stops only the remaining siblings at that level; the caller's level goes on
        /// with its own next sibling.
        /// </summary>
        private void GetMetaObjectByName(IMetaObjectStub metaObjectStub, string metaObjectName, List<IMetaObjectStub> metaObjectList)
        {
            try
            {
                foreach (var subMetaGuid in metaObjectStub.SubObjectGuids)
                {
                    IMetaObjectStub subMetaObject = SystemInstances.ObjectMgr.GetMetaObjectStub(metaObjectStub.ProjectHandle, subMetaGuid);
                    if (subMetaObject.Name.ToLowerInvariant() == metaObjectName.ToLowerInvariant())
                    {
                        metaObjectList.Add(subMetaObject);
                    }

                    GetMetaObjectByName(subMetaObject, metaObjectName, metaObjectList);
                }
            }
            catch
            {

            }
        }


        /// <summary>
        /// Returns the first match in depth-first order, or null when nothing below the stub has
        /// that name.
        /// </summary>
        private IMetaObjectStub GetMetaObjectByName(IMetaObjectStub metaObjectStub, string metaObjectName)
        {
            List<IMetaObjectStub> metaObjectList = new List<IMetaObjectStub>();
            try { GetMetaObjectByName(metaObjectStub, metaObjectName, metaObjectList); } catch { }
            if (metaObjectList.Count > 0)
            {
                return metaObjectList[0];
            }
            return null;
        }

        /// <summary>
        /// Same depth-first walk as the name search, but compares the object type name, ignoring
        /// case; matches are appended in the order they are found.
        /// </summary>
        private void GetMetaObjectsByType(IMetaObjectStub metaObjectStub, string metaObjectType, List<IMetaObjectStub> metaObjectList)
        {
            try
            {
                foreach (var subMetaGuid in metaObjectStub.SubObjectGuids)
                {
                    IMetaObjectStub subMetaObject = SystemInstances.ObjectMgr.GetMetaObjectStub(metaObjectStub.ProjectHandle, subMetaGuid);
                    if (subMetaObject.ObjectType.Name.ToLowerInvariant() == metaObjectType.ToLowerInvariant())
                    {
                        metaObjectList.Add(subMetaObject);
                    }

                    GetMetaObjectsByType(subMetaObject, metaObjectType, metaObjectList);
                }
            }
            catch
            {

            }
        }


        /// <summary>
        /// When filtering is on and the list does not hold Unknown, a function is shown only if its
        /// InstanceType, in lower case, equals one of the type class names. For example, [BOOL,
        /// INT] gives "bool" and "int", so "INT" is shown and "REAL" is hidden. Otherwise every
        /// function is shown.
        /// </summary>
        internal void FilterFunctions(List<TypeClass> filterTypes)
        {


            if (!filterTypes.Contains(TypeClass.Unknown) && FilterResults)
            {
                
                List<string> filterText = new List<string>();
                foreach (TypeClass type in filterTypes)
                {
                    filterText.Add(type.ToString().ToLowerInvariant());
                }

                foreach (SignatureWrapper item in this.Functions)
                {

                    string instanceType = item.InstanceType;

                    item.ShowTreeItem = (filterText.Contains(instanceType.ToLowerInvariant()));
                }
            }
            else
            {
                foreach (SignatureWrapper item in this.Functions)
                {
                    item.ShowTreeItem = true;
                }
            }

         
        }

        /// <summary>
        /// Turns a parameter type into lower-case class names and filters every top-level item with
        /// them.
        /// </summary>
        internal void FilterVariableCollection(ParameterType parameterType)
        {
            List<string> filterText = new List<string>();
            // For REAL, the accepted names are "userdef" and "dint", not "real".
            if (parameterType == ParameterType.REAL)
            {
                filterText.Add("userdef");
                filterText.Add(ParameterType.DINT.ToString().ToLowerInvariant());
            }
            else if (parameterType == ParameterType.TIME_OF_DAY)
            {
                // The TypeClass name and the ParameterType name are both added. Keeping both in
                // the list has no side effect, because the list is only used with Contains.
                filterText.Add(TypeClass.TIME_OF_DAY.ToString().ToLowerInvariant());
                filterText.Add(parameterType.ToString().ToLowerInvariant());
            }
            else if (parameterType == ParameterType.DATE_AND_TIME)
            {
                filterText.Add(TypeClass.DATE_AND_TIME.ToString().ToLowerInvariant());
                filterText.Add(parameterType.ToString().ToLowerInvariant());
            }
            else
            {
                filterText.Add(parameterType.ToString().ToLowerInvariant());
            }

            foreach (IPouTreeItem pouItem in VariableCollections)
            {
                FilterCollection(pouItem, filterText);
            }
        }

        /// <summary>
        /// Does nothing when the list holds Unknown, so the flags set by an earlier filter stay as
        /// they were.
        /// </summary>
        internal void FilterVariableCollection(List<TypeClass> filterTypes)
        {


            if (!filterTypes.Contains(TypeClass.Unknown))
            {

                List<string> filterText = new List<string>();
                foreach (TypeClass type in filterTypes)
                {
                    filterText.Add(type.ToString().ToLowerInvariant());
                }

                // For Each PouCollection filter Variable Collections
                foreach (IPouTreeItem pouItem in VariableCollections)
                {
                    FilterCollection(pouItem, filterText);
                }
            }
        }

        /// <summary>
        /// Hides the parent when filtering is on, then decides each child. A variable is shown when
        /// its class name, in lower case, is in filterText. A shown variable then sets every
        /// TreeParentItem above it to shown. Any other child is set to shown and searched in turn.
        /// That recursive call hides it again first, so it stays visible only if a variable below
        /// it matches.
        /// </summary>
        private void FilterCollection(IPouTreeItem parent, List<string> filterText)
        {

                parent.ShowTreeItem = !(this.FilterResults);
          


            foreach (var item in parent.Items)
            {
                VariableWrapper varWrapper = item as VariableWrapper;

                if (varWrapper != null)
                {
                    if (this.FilterResults)
                    {
                        string instanceClass = varWrapper.InstanceClass;
                        // An array is classed by its element type. For example, ARRAY[0..9] OF
                        // REAL is tested as "real", and an element class starting with "string"
                        // counts as STRING.
                        if (varWrapper.Variable.Type is IArrayType)
                        {
                            IArrayType arrayType = varWrapper.Variable.Type as IArrayType;
                            instanceClass = arrayType.Base.Class.ToString();
                            if (arrayType.Base.Class.ToString().ToLowerInvariant().StartsWith("string"))
                                instanceClass = TypeClass.STRING.ToString();
                        }

                        // A variable whose type class is STRING is always tested as "string",
                        // whatever its InstanceClass says.
                        if (varWrapper.Variable.Type.Class == TypeClass.STRING)
                            instanceClass = TypeClass.STRING.ToString();

                        varWrapper.ShowTreeItem = filterText.Contains(instanceClass.ToLowerInvariant());

                        if (varWrapper.ShowTreeItem)
                        {
                            IPouTreeItem current = varWrapper.TreeParentItem;

                            // The walk ends at the first item with no TreeParentItem, which ends
                            // the chain at that item.
                            while (current != null)
                            {
                                current.ShowTreeItem = true;
                                current = current.TreeParentItem;
                            }

                        }
                    }
                    else
                    {
                        varWrapper.ShowTreeItem = true;
                    }
                }
                else
                {
                    item.ShowTreeItem = true;
                    FilterCollection(item, filterText);
                }


            }

        }

       

        /// <summary>
        /// Looks the variable up by its instance name through a helper keyed by the online
        /// application GUID.
        /// </summary>
        internal IVariable GetVariable(string instanceName)
        {
            SignatureVariableHelper signatureVariableHelper = new SignatureVariableHelper(((IOnlineApplicationObject)applicationObject).ApplicationGuid);
            return signatureVariableHelper.GetVariable(instanceName);
        }

        /// <summary>
        /// Checks each top-level item and then its descendants, depth-first. It compares
        /// InstanceNameWithNameSpace without regard to case and returns the first match, or null
        /// when nothing matches.
        /// </summary>
        internal IPouTreeItem GetVariableWrapper(string instanceName)
        {
            foreach (IPouTreeItem pouItem in VariableCollections)
            {
                if (pouItem.InstanceNameWithNameSpace.ToLowerInvariant() == instanceName.ToLowerInvariant())
                    return pouItem;
                
                IPouTreeItem treeItem = GetVariableEx(pouItem, instanceName);
                if (treeItem != null)
                    return treeItem;
            }
            return null;
        }

        /// <summary>
        /// Recursive part of the lookup: each child is checked before its own children, then the
        /// next child.
        /// </summary>
        private IPouTreeItem GetVariableEx(IPouTreeItem pouTreeItem, string instanceName)
        {
            foreach (IPouTreeItem pouItem in pouTreeItem.Items)
            {
                if (pouItem.InstanceNameWithNameSpace.ToLowerInvariant() == instanceName.ToLowerInvariant())
                    return pouItem;
                IPouTreeItem treeItem = GetVariableEx(pouItem, instanceName);
                if (treeItem != null)
                    return treeItem;
            }
            return null;
        }

        /// <summary>
        /// Reads the signature's object from the project handle given at construction. It returns
        /// null when no meta object is found or when its object is not a POU.
        /// </summary>
        public IPOUObject GetPouObject(ISignature selectedFunctionSignature)
        {
            IPOUObject pouObject = null;
            IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(this.projectHandle, selectedFunctionSignature.ObjectGuid);
            if (metaObject != null)
            {
                pouObject = metaObject.Object as IPOUObject;
            }
            return pouObject;
        }
    }

    public partial class SignatureVariableWrapper
    {
        /// <summary>
        /// The signatures that every name is resolved against, both for the first name and for each
        /// member type along the path.
        /// </summary>
        private List<ISignature> precompileSignatures;
        private IExpression initialValue;

        public string InstanceName { get; private set; }
        public bool IsVarGlobal { get; private set; }
        public bool IsVarRetain { get; private set; }
        public ISignature ParentSignature { get; set; }
        public IVariable Variable { get; set; }
        public string VariableInitialValue { get; private set; }
        public string VariableType { get; private set; }

        /// <summary>
        /// One token per name part that was looked at during resolution, in order; ToString joins
        /// them.
        /// </summary>
        private List<IdentifierTokenWrapper> identifierTokenWrappers = new List<IdentifierTokenWrapper>();

        /// <summary>
        /// All resolution happens here, so every property is already set when the constructor
        /// returns.
        /// </summary>
        public SignatureVariableWrapper(List<ISignature> precompileSignatures, string instanceName)
        {
            this.precompileSignatures = precompileSignatures;
            this.InstanceName = instanceName;
            FindVariable();
        }

        /// <summary>
        /// Resolves the dotted instance name: its first name is a variable of one of the
        /// signatures (a global variable list or program), or names the signature that holds the
        /// next name; each further name is a member of the type of the variable before it.
        /// </summary>
        private void FindVariable()
        {
            if (!string.IsNullOrEmpty(InstanceName) && precompileSignatures != null)
            {
                // For example, "GVL.axis.pos" gives the three names "GVL", "axis" and "pos".
                string[] names = InstanceName.Split('.');
                int index = 0;
                IEnumerable<ISignature> owners = precompileSignatures;
                // When the first name matches a signature name, ignoring case, and more names
                // follow, only that signature is searched, starting from the second name. For
                // "GVL.speed", the owner is GVL and index becomes 1. A single name such as "speed"
                // is searched in all signatures.
                ISignature namedOwner = precompileSignatures.FirstOrDefault(s => string.Equals(s.OrgName, names[0], StringComparison.OrdinalIgnoreCase));
                if (namedOwner != null && names.Length > 1)
                {
                    AddIdentiferTokenWrapper(new IdentifierTokenWrapper(names[0], null));
                    owners = new[] { namedOwner };
                    index = 1;
                }

                // The first owner in list order that declares the name wins.
                foreach (ISignature owner in owners)
                {
                    IVariable variable = owner[names[index]];
                    if (variable != null)
                    {
                        ParentSignature = owner;
                        Variable = variable;
                        break;
                    }
                }
                // The token is added even when no owner declares the name, so ToString still shows
                // it.
                AddIdentiferTokenWrapper(new IdentifierTokenWrapper(names[index], null));

                // Each further name is a member of the signature named by the current variable's
                // type. For example, "axis" of type AXIS_T makes AXIS_T's member "pos" the new
                // Variable. Once a step gives null, the loop ends after adding that name's token,
                // so later names are neither resolved nor listed.
                for (index++; index < names.Length && Variable != null; index++)
                {
                    string typeName = Variable.Type.ToString();
                    ISignature typeSignature = precompileSignatures.FirstOrDefault(s => string.Equals(s.OrgName, typeName, StringComparison.OrdinalIgnoreCase));
                    ParentSignature = typeSignature;
                    Variable = typeSignature == null ? null : typeSignature[names[index]];
                    AddIdentiferTokenWrapper(new IdentifierTokenWrapper(names[index], null));
                }
            }
            // Called whether or not resolution ran, so VariableType is always set.
            SetInitialValueAndVariableType();
        }

        private void AddIdentiferTokenWrapper(IdentifierTokenWrapper identifierTokenWrapper)
        {
            identifierTokenWrappers.Add(identifierTokenWrapper);
        }

        /// <summary>
        /// With no variable, only VariableType is set, to an empty string; the flags stay false and
        /// VariableInitialValue stays null. Otherwise it reads the flags and the type, where an
        /// array gives its element type. It takes the declared initial value or a default literal
        /// for the type class, and stores the expression's text.
        /// </summary>
        private void SetInitialValueAndVariableType()
        {
            if (Variable == null)
            {
                VariableType = string.Empty;
            }
            else
            {
                IsVarGlobal = Variable.GetFlag(VarFlag.Global);
                IsVarRetain = Variable.GetFlag(VarFlag.Retain);

                if (Variable.Type is IArrayType)
                {
                    VariableType = ((IArrayType)Variable.Type).Base.ToString();
                }
                else
                {
                    VariableType = Variable.Type.ToString();
                }

                initialValue = Variable.Initial;

                string variableTypeDefaultValue = string.Empty;

                // Without a declared initial value, a literal matching the type class is built.
                // Any class not listed falls back to "0".
                if (initialValue == null)
                {
                    switch (Variable.Type.Class)
                    {
                        case TypeClass.BOOL:
                            variableTypeDefaultValue = "FALSE";
                            break;
                        case TypeClass.DOUBLE:
                        case TypeClass.REAL:
                            variableTypeDefaultValue = "0.0";
                            break;
                        case TypeClass.WSTRING:
                            variableTypeDefaultValue = "\"\"";
                            break;
                        case TypeClass.STRING:
                            variableTypeDefaultValue = "''";
                            break;
                        case TypeClass.TIME:
                            variableTypeDefaultValue = "T#0ms";
                            break;
                        case TypeClass.DATE:
                            variableTypeDefaultValue = "DATE#1970-01-01";
                            break;
                        case TypeClass.DATE_AND_TIME:
                            variableTypeDefaultValue = "DT#1970-01-01-00:00";
                            break;
                        case TypeClass.TIME_OF_DAY:
                            variableTypeDefaultValue = "TOD#00:00";
                            break;
                        case TypeClass.TYPE__LTIME:
                            variableTypeDefaultValue = "LTIME#0ms";
                            break;
                        default:
                            variableTypeDefaultValue = "0";
                            break;
                    }

                    if (variableTypeDefaultValue.Length != 0)
                    {
                        // The literal is scanned and parsed as an operand, so the stored value is
                        // an expression of the language model like a declared one. For example,
                        // BOOL gives the parsed "FALSE".
                        IScanner scanner = SystemInstances.LanguageModelMgr.CreateScanner(variableTypeDefaultValue, false, false, false, false);
                        initialValue = (SystemInstances.LanguageModelMgr.CreateParser(scanner).ParseOperand());
                    }
                    else
                    {
                        initialValue = null;
                    }
                }

                // Holds the expression's text, or null when there is no expression.
                VariableInitialValue = initialValue == null ? null : initialValue.ToString();
            }
        }

        public override string ToString()
        {
            // Joins the collected token names with dots. For example, tokens "GVL", "axis" and
            // "pos" give "GVL.axis.pos".
            return identifierTokenWrappers.Select(w => w.IdentifierName).Aggregate((i, j) => i + "." + j);
        }
    }
}
