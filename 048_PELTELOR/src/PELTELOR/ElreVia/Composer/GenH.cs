using System;
using System.Collections.Generic;
using System.Text;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer {


    #region GenH

    /// <summary>
    /// <c>GenH</c> collects helper functions for the composer.
    /// </summary>
    /// 
    internal static class GenH {
        public static readonly string DEFAULT_INST_PREFIX = "INST_";

        /// <summary>
        ///  Enumeration over all 3 standard task names
        /// </summary>
        public static IEnumerable<EStandardTask> StandardTasks
        {
            get {
                yield return EStandardTask.INIT;
                yield return EStandardTask.CYCLIC;
                yield return EStandardTask.EXIT;
            }
        }

        /// <summary>
        /// Enumerate all subtree modules of mi, in breadth-first order
        /// </summary>
        /// 
        public static IEnumerable<IModuleInstance>  SubTree(IModuleInstance mi) {
            return SubTreeBFS(mi, false);
        }

        /// <summary>
        /// Enumerate the subtree of mi as tree-traversed on successive layers.
        /// Hence the module instances are: [module itself] [children] [grandchilden] ...
        /// bReverseChildren specifies whether the direct children should be enumerated
        /// in straight or reverse order.
        /// </summary>
        /// 
        public static IEnumerable<IModuleInstance> SubTreeBFS(IModuleInstance mi, bool bReverseChildren)
        {
            // Only the order of the direct children passed to the BFS changes with this flag.
            Fun1<IModuleInstance, IEnumerable<IModuleInstance>> childrenFun

              = bReverseChildren ? RevSubmodules
              :                    Submodules
              ;
            return Fun.BFS(mi, childrenFun);
        }

        /// <summary>
        /// Enumerate the subtree of mi as tree-traversed in depth-first fashion
        /// </summary>
        ///
        public static IEnumerable<IModuleInstance> SubTreeDFS(IModuleInstance mi, Fun.DFSOrder order)
        {
            Fun1<IModuleInstance, IEnumerable<IModuleInstance>> childrenFun = Submodules;
            return Fun.DFS(mi, childrenFun, order);
        }

        private static IEnumerable<IModuleInstance> RevSubmodules(IModuleInstance mi)
        {
            return Fun.Reversed(Submodules(mi));
        }

        public static IEnumerable<IModuleInstance> Submodules(IModuleInstance mi)
        {
             // Only connections with Submodule ownership are followed, so modules connected under
             // any other ownership are not part of the subtree.
             return
                Fun.Map< IModuleConnection
                       , IModuleInstance
                       >(delegate(IModuleConnection cm) { return cm.Target; },

              Fun.Join( Fun.Map< ISlotInstance
                               , IEnumerable<IModuleConnection>
                               >(delegate(ISlotInstance c) { return
                                   Fun.Filter<IModuleConnection>(IsSubmodule, c.Modules); }
                               , mi.Slots)
              ));
        }

        private static bool IsSubmodule(IModuleConnection cm)
        {
            return cm.Ownership == ESlotOwnership.Submodule;
        }

        /// <summary>
        /// for a given MIO guid, find out the parent MIO ("toplevel MIO").
        /// For instance, if we pass a MIO slot ('applicationslot'), return the parent MIO (the module instance).
        /// </summary>
        /// <param name="nProj">project handle</param>
        /// <param name="gdParent">guid of MIO we are after</param>
        /// <returns>parent MIO</returns>
        /// 
        public static IMetaObjectStub GetParentMIO(int nProj, Guid gdParent)
        {
            IMetaObjectStub mosParent = OH.GetStub(nProj, gdParent);
            return GetParentMIO(mosParent);
        }

        public static IMetaObjectStub GetParentMIO(IMetaObjectStub mosParent)
        {
            // A slot object is replaced by the module instance that owns it. Any other stub is
            // returned unchanged.
            if( OH.HasObjType<IModuleSlotObject>(mosParent))
                return OH.GetParent(mosParent);
            else return mosParent;
        }

        /// <summary>
        /// Find out the values of all parameter declarations of module instance mi
        /// in a dictionary.
        /// </summary>
        public static Dictionary<string, string> ParamValueDict(IModuleInstance mi)
        {
            // Parameter IDs are upper-cased invariantly, so lookups need upper-case keys. Two IDs
            // that differ only in case map to the same key.
            return
                Fun.DictFromPairs<string, string>(
                Fun.Map<IParamValue, Pair<string, string>>(
                 delegate(IParamValue pv) { return Fun.Pair(pv.DeclId.ToUpperInvariant(), pv.Value); },
                 mi.ParameterValues));
        }


        /// <summary>
        /// case-insensitive string comparison with resulting in return type integer,
        /// in the style of .NET's <c>String.Compare</c>.
        /// </summary>
        /// 
        public static int StrCmpCI(string st1, string st2)
        {
            return String.Compare(st1, st2,
                                     StringComparison.InvariantCultureIgnoreCase);
        }


        /// <summary>
        /// case insensitive string comparison that returns a Boolean.        
        /// </summary>
        public static bool StrEqCI(this string st1
                                  ,string st2) { return
            StrCmpCI(st1, st2) == 0; }


        /// <summary>
        ///  Find an object of type T within the subtree rooted at <c>gdParent</c>.
        ///  Pass <c>Guid.Empty</c> as <c>gdParent</c> to search all toplevel objects in the project.
        /// </summary>
        /// <returns><c>Guid.Empty</c> if not found.</returns>

        public static Guid FindObjByName<T>(int nProj, Guid gdParent, string stObjName)
        {
            // With Guid.Empty only the roots are searched. Otherwise the whole tree under gdParent
            // is searched, and the first match by case-insensitive name is returned.
            IEnumerable<IMetaObjectStub> mosChildren =
                   (gdParent == Guid.Empty) ? OH.EnumRoots(nProj)
                 : OH.EnumTree(OH.GetStub(nProj, gdParent));

            IMetaObjectStub mosApp =
                  Fun.Find((IMetaObjectStub mos_) => StrEqCI(mos_.Name, stObjName)
                         , Fun.Filter(OH.HasObjType<T>
                                      ,mosChildren));
            return (mosApp == null) ? Guid.Empty : mosApp.ObjectGuid;
        }


        /// <see cref="FindObjByName"/>
        public static Guid FindTaskByName(int nProj, Guid gdApp, string stTaskName)
        {
            return FindObjByName<ITaskObject>(nProj, gdApp, stTaskName);
        }

        ///<summary> Obtain the 'path' of an application; this is a relative path
        /// 'devicename.applicationname'.</summary>
        ///
        public static string GetAppPath(IMetaObjectStub mosApp)
        {
            if (!OH.HasObjType<IApplicationObject>(mosApp)) {
                throw new System.ArgumentException("Not an application");
            }

            // Ancestors ordered root first. A top-level application has exactly three: the device,
            // the PLC logic object, and the application itself, so the path skips the middle one.
            // For example, Dev > Plc Logic > App gives "Dev.App".
            List<IMetaObjectStub> mosAncestors = ListH.Create(Fun.Reversed(OH.Ancestors(mosApp)));
            if (mosAncestors.Count != 3) {
                throw new System.ArgumentException("Not a top-level application");
            }

            return mosAncestors[0].Name + "." + mosAncestors[2].Name;
        }

        public static string GetAppPath(int nProj, Guid gd)
        {
            return GetAppPath(OH.GetStub(nProj, gd));
        }

        public static string GetAppPath(IApplicationObject app)
        {
            return GetAppPath(OH.GetStub(app));
        }

        ///<summary>
        /// Given an app path 'my_device.my_app', find the application (with type IApplicationObject) with that name.
        ///  Returns <c>Guid.Empty</c> when not found.</summary>
        /// 
        public static Guid FindAppByPath(int nProj, string stAppPath)
        {
            // The path must have exactly two components, device and application. The device is
            // looked up by the first component, and the application only among the children of
            // that device's PLC logic object.
            DPath path = new DPath(stAppPath.Trim());

            if (path.NumComponents != 2) {
                throw new System.ArgumentException("Invalid application path");
            }

            Guid gdDevice = OH.FindObjByPath<IDeviceObject>(nProj, DPath.SubPath(path, 0, 1));
            if (gdDevice == Guid.Empty) {
                return Guid.Empty;
            }

            IMetaObjectStub mos = Fun.Find(OH.HasObjType<IPlcLogicObject>
                                          ,OH.EnumChildren(nProj, gdDevice));
            if (mos == null) {
                // A device that exists but has no PLC logic child is treated as an error rather
                // than as "not found".
                throw new System.Exception("Internal error, device '"+path[0]+"' has no Plc logic object");                
            }

            IMetaObjectStub mosApp = Fun.Find( mos_ => OH.HasObjType<IApplicationObject>(mos_) && StrEqCI(mos_.Name, path[1])
                                             , OH.EnumChildren(mos));
            if (mosApp == null) {
                return Guid.Empty;
            }
            return mosApp.ObjectGuid;
        }


        /// <summary>
        /// Does a device object with a certain dot-separated name/full path exist?
        /// </summary>
        /// 
        public static bool DeviceObjExists(int nProj, DPath path)
        {
            return (OH.FindObjByPath<IDeviceObject>(nProj, path) != Guid.Empty);
        }

        /// <summary>
        /// <c>Fun2</c>-higher order function
        /// </summary>
        /// 
        public static Fun2<string, string, string> Intersperse(string st)
        {
            return delegate(string st1, string st2) { return st1 + st + st2; };
        }  

        /// <summary>
        /// Obtain the property of type <c>AutoGenProperty</c> of an object.
        /// </summary>
        /// <param name="nProj">project handle</param>
        /// <param name="gdObj">guid of model to obtain ag. property for</param>
        /// <param name="mos">corresponding meta object stub (output)</param>
        /// <returns>Property object associated (stored) with <c>mos</c></returns>
        /// 
        public static AutoGenProperty GetAutoGenProperty(int nProj, Guid gdObj, out IMetaObjectStub mos)
        {
            mos = SystemInstances.ObjectMgr.GetMetaObjectStub(nProj, gdObj);
            Guid gdProp = OH.TypeGuid<AutoGenProperty>();
            return mos.GetProperty(gdProp) as AutoGenProperty;
        }

        /// <summary>
        /// Does object 'o' carry an <c>AutoGenProperty</c>?
        /// (The underlying value does not matter for this function.)
        /// </summary>
        public static bool IsAutoGen(IObject o)
        {
            Guid gdProp = OH.TypeGuid<AutoGenProperty>();
            return o.MetaObject.GetProperty(gdProp) != null;
        }

       /// <see cref="IsAutoGen"/>
       /// 
        public static bool IsAutoGen(IMetaObjectStub mos)
        {
            Guid gdProp = OH.TypeGuid<AutoGenProperty>();
            return mos.GetProperty(gdProp) != null;
        }

        private static bool IsNumeric(char c) { return '0' <= c && c <= '9'; }

        /// <summary>
        /// Return the home location specified by composer Module instance <c>mi</c>.
        /// If this home location has not been specified, it defaults to a setting
        /// associated with module definition <c>md</c>.
        /// Throws exception when <c>mi</c> is not a top-level instance.
        /// </summary>
        /// 
        public static string GetHomeLocationTL(IModule md, IModuleInstance mi)
        {
            if (md == null) throw new ArgumentNullException("md");
            if (mi == null) throw new ArgumentNullException("mi");

            if (mi.ToplevelInfo == null) {
                throw new ArgumentException("GetHomeLocation: not a top-level instance");
            }

            // An explicit home location on the instance wins, even an empty one. Only null falls
            // back to the module default.
            if (mi.ToplevelInfo.HomeLocation != null) {
                return mi.ToplevelInfo.HomeLocation;
            }

            // md has already been checked for null above, so this branch always runs and the final
            // null return is never reached.
            if (md != null) {
                return md.ToplevelInfo.DefaultHome;
            }

            return null;
        }

        /// <see cref="GetHomeLocationTL(IModule, IModuleInstance)"/>
        /// <param name="mio">Toplevel module instance; 'md' is obtained from 'mio.MetaData'.</param>
        /// 
        public static string GetHomeLocationTL(IModuleInstanceObject mio)
        {
            return GetHomeLocationTL(mio.MetaData, mio);
        }

        /// <summary>
        /// Case-insensitive test whether a composer toplevel instance is supposed to be
        /// inserted into the pool.
        /// </summary>
        /// 
        public static bool IsInPoolTL(IModule md, IModuleInstance tl)
        {
            // The comparison with "POU Pool" is case-insensitive and holds no matter what the
            // project contains.
            return StrEqCI("POU Pool", GetHomeLocationTL(md, tl));
        }

        public static bool IsInPool(IModuleInstanceObject mio)
        {
            // The check always goes through the root instance of mio, because only top-level
            // instances carry a home location.
            IMetaObjectStub mosTL = OH.FindRoot(OH.GetStub(mio));

            IModuleInstanceObject tl = OH.Resolve<IModuleInstanceObject>(mosTL);
            IModule md = tl.MetaData;

            // if module definition is missing, we cannot tell
            return (md != null)
                   && IsInPoolTL(tl.MetaData, tl);
        }

        public static string GetDefaultTaskName(IModule md, EStandardTask task)
        {
            // A null module definition yields "", the same as a task that has no standard task
            // info.
            if (md == null) {
                return "";
            }

            if (md.ToplevelInfo == null) {
                throw new ArgumentException("GetDefaultTaskName: not a top-level instance");
            }

            IModuleStandardTaskInfo imti = md.ToplevelInfo.GetStandardTaskinfo(task);

            if (imti != null) {
                return imti.Name;
            }

            return "";
        }

        /// <summary>
        /// Return the task name specified by composer Module instance <c>mi</c>.
        /// If the task name has not been specified, it defaults to a setting
        /// associated with module definition <c>md</c>.
        /// Throws exception when <c>mi</c> is not a top-level instance.
        /// </summary>
        /// 
        public static string GetTaskName(IModule md, IModuleInstance mi, EStandardTask task)
        {
            if (mi.ToplevelInfo == null) {
                throw new ArgumentException("GetTaskName: not a top-level instance");
            }

            // An empty task name on the instance means unset and falls back to the module default.
            // Any other value is taken as it is.
            if (mi.ToplevelInfo.GetTaskName(task) != "") {
                return mi.ToplevelInfo.GetTaskName(task);
            }

            return GetDefaultTaskName(md, task);
        }

        /// <see cref="GetTaskName(IModule,IModuleInstance,EStandardTask)"/>
        /// <param name="mio">Toplevel module instance; 'md' is obtained from 'mio.MetaData'.</param>
        /// 
        public static string GetTaskName(IModuleInstanceObject mio, EStandardTask task)
        {
            return GetTaskName(mio.MetaData, mio, task);
        }

        /// <summary>
        /// Obtain <see cref="ModuleVisuDecl"/> extension declaration for a module definition
        /// </summary>
        /// 
        public static ModuleVisuDecl VisuDecl(IModule md)
        {
            return (ModuleVisuDecl)
              md.GetExtensionDecl(ModuleVisuDeclCreator.ID);
        }

        /// <summary>
        /// Obtain <see cref="IVisuInstanceData"/> extension instance data for a module instance.
        /// </summary>
        public static IVisuInstanceData GetVisuData(IModuleInstance mi)
        {
            return (IVisuInstanceData)
              mi.GetInstanceData(StandardExtension.SPrefix,
                                 VisuInstanceDataFactory.SDataId);
        }

        public static IVisuInstanceDataW GetVisuDataW(IModuleInstanceObject mio)
        {
            // Asserts that mio is open for modification before the visualization data is handed
            // out through a writable interface.
            mio.AssertIsToModify();
            return (IVisuInstanceDataW)GetVisuData(mio);
        }

        /// <summary>
        /// Find out the PageVisu. This function observes the correct fallback logic,
        /// falling back to <see cref="ModuleVisuDecl"/>.<c>PageVisus</c>',
        /// then to the empty string, if necessary.
        /// </summary>
        /// <returns>Never null.</returns>
        /// <param name="md">Module definition</param>
        /// <param name="mi">Toplevel module instance</param>
        /// 
        public static string GetPageVisu(IModule md, IModuleInstance mi)
        {
            IVisuInstanceData ivid = GetVisuData(mi);

            // A null PageVisu falls back to the first entry in the declaration's PageVisus. The
            // appended "" is returned only when that list is empty.
            if (ivid.PageVisu != null) {
                return ivid.PageVisu;
            }

            return Fun.First(Fun.Join(VisuDecl(md).PageVisus,
                                      Fun.Tuple<string>(""))
                             );
        }

        /// <see cref="GetPageVisu(IModule, IModuleInstance)"/>
        /// <param name="mio">Toplevel module instance; 'md' is retrieved from 'mio.MetaData'.</param>
        /// 
        public static string GetPageVisu(IModuleInstanceObject mio)
        {
            return GetPageVisu(mio.MetaData, mio);
        }

        /// <summary>
        /// Find out whether a visu tab is generated by default. This function observes the correct
        /// fallback logic, falling back to <see cref="ModuleVisuDecl"/>.<c>ToplevelTab</c>' if
        /// necessary.
        /// </summary>
        /// <param name="md">Module definition</param>
        /// <param name="mi">Toplevel module instance</param>
        /// 
        public static bool VisuToplevelTab(IModule md, IModuleInstance mi)
        {
            IVisuInstanceData ivid = GetVisuData(mi);

            // A null ToplevelTab means unset on the instance, so the module declaration decides.
            if (ivid.ToplevelTab != null) {
                return (bool)ivid.ToplevelTab;
            }

            return VisuDecl(md).ToplevelTab;
        }

        /// <see cref="VisuToplevelTab(IModule, IModuleInstance)"/>
        /// <param name="mio">Toplevel module instance; 'md' is retrieved from 'mio.MetaData'.</param>
        /// 
        public static bool VisuToplevelTab(IModuleInstanceObject mio)
        {
            return VisuToplevelTab(mio.MetaData, mio);
        }


        /// <summary>
        /// Find out the embedded visualizations. This function observes the correct
        /// fallback logic, falling back to
        /// (see <see cref="ModuleVisuDecl"/>.EmbeddedVisus' if necessary,
        /// otherwise an empty enumeration.
        /// </summary>
        /// <returns>Never null.</returns>
        /// <param name="md">Module definition</param>
        /// <param name="mi">Toplevel module instance</param>
        /// 
        public static ICollection<IEmbeddedVisuInfo> GetEmbeddedVisus(IModule md, IModuleInstance mi)
        {
            IVisuInstanceData ivid = GetVisuData(mi);

            // A null EmbeddedVisus falls back to a single entry built from the first visualization
            // in the declaration. Any further declared visualizations are not used.
            if (ivid.EmbeddedVisus != null) {
                return ivid.EmbeddedVisus;
            }

            if (VisuDecl(md).EmbeddedVisus.Count != 0) {
                string stVisu_1 = Fun.First<string>(VisuDecl(md).EmbeddedVisus);
                return Fun.Tuple<IEmbeddedVisuInfo>(new EmbeddedVisuInfo(0,
                                                                         "",
                                                                         stVisu_1));
            }

            return new IEmbeddedVisuInfo[] { };
        }

        /// <see cref="GetEmbeddedVisus(IModule, IModuleInstance)"/>
        /// <param name="mio">Toplevel module instance; 'md' is retrieved from 'mio.MetaData'.</param>
        /// 
        public static ICollection<IEmbeddedVisuInfo> GetEmbeddedVisus(IModuleInstanceObject mio)
        {
            return GetEmbeddedVisus(mio.MetaData, (IModuleInstance)mio);
        }


        #region SETS AND SEQUENCES
        /// <summary>
        /// Compute the intersection of a sequence of sequences of items.
        /// </summary>        
        public static IEnumerable<T> Intersect<T>(Fun2<T, T, bool> equiv
                                                 ,IEnumerable<IEnumerable<T>> tts)
        {
            // Every item from every sequence is flattened into one pool. Each pass takes one item,
            // removes all its equivalents from the pool so it is tested only once, and keeps it if
            // every sequence has an equivalent. The result holds one item per equivalence class,
            // in reverse order of first appearance in the pool.
            List<T> tsRemaining = new List<T>(Fun.Join(tts));
            List<T> ts = new List<T> {};

            while (tsRemaining.Count > 0) {
                T t1 = tsRemaining[tsRemaining.Count - 1];
                tsRemaining.RemoveAt(tsRemaining.Count - 1);

                // After this removal the pool shrinks by at least one item per pass, so the loop
                // always ends.
                tsRemaining.RemoveAll(t2 => equiv(t1, t2));

                // If tts is empty, the pool is empty too and the result is empty, even though
                // ForAll over no sequences would be true.
                if (Fun.ForAll(tts, delegate(IEnumerable<T> ts_) { return Fun.Exists(ts_, t2 => equiv(t1, t2));  })
                   ) {
                    ts.Add(t1);
                }
            }

            return ts;
        }

        #endregion        

        /// <summary>
        /// Compute whether two toplevel Composer instances correspond to the same 'home location'.
        /// </summary>
        /// <param name="mrep">Composer module repository</param>
        /// 
        public static Fun2<IModuleInstance, IModuleInstance, bool> SameApp(IModuleRepository mrep)
        {
            // The returned comparer looks up each module by its path and compares the two home
            // locations case-insensitively.
            return delegate(IModuleInstance tl1, IModuleInstance tl2) {
                IModule mdTl1 = mrep.Find(tl1.ModulePath);
                IModule mdTl2 = mrep.Find(tl2.ModulePath);

                return StrEqCI(GetHomeLocationTL(mdTl1, tl1),
                               GetHomeLocationTL(mdTl2, tl2));
            };
        }

        #region COMPUTING HOME LOCATIONS
        /// <summary>
        /// Compute whether the toplevel Composer instance <c>tl</c> corresponds to the 'home location'
        /// associated with gdApp.
        /// </summary>
        /// 
        public static bool InApp(IModule md, IModuleInstance tl, Guid gdApp)
        {
            string stLoc = GetHomeLocationTL(md, tl);

            // do not bother looking up project
            if (IsInPoolTL(md, tl)) {
                return (gdApp == Guid.Empty);
            }

            // get project, bail out if there is none
            IProject proj = SystemInstances.Engine.Projects.PrimaryProject;
            if (proj == null) {
                return false;
            }

            // a location that is not a 'device.application' path matches no application
            if (new DPath(stLoc.Trim()).NumComponents != 2) {
                return false;
            }

            // If the location does not resolve, FindAppByPath returns Guid.Empty, which matches
            // only a gdApp of Guid.Empty.
            return (FindAppByPath(proj.Handle, stLoc) == gdApp);
        }

        /// <summary>
        /// Decide whether toplevel module instance is supposed to correspond to an application 'object'
        /// <i>in the project</i> with a path that corresponds to the 'location' of module instance.
        /// </summary>
        /// 
        public static bool AppExists(IModule md, IModuleInstance tl)
        {
            string stLoc = GenH.GetHomeLocationTL(md, tl);
            IProject proj = SystemInstances.Engine.Projects.PrimaryProject;

            // we need a project, and 'location' has to be meaningful
            return (proj != null)
                   && stLoc.Trim() != ""
                   && new DPath(stLoc.Trim()).NumComponents == 2
                   && (GenH.FindAppByPath(proj.Handle, stLoc) != Guid.Empty);
        }

        /// <summary>
        /// Compute whether instances <c>mi1</c> and <c>mi2</c>
        /// correspond to the same 'home location'. They do so either
        /// when they exactly agree, or when the location of <c>mi2</c> is the POU Pool.
        /// </summary>
        /// 
        public static bool SameHomeLocation(IGeneratorArgs args
                                           ,Fun1<IModuleInstance, IModuleInstance> getToplevel
                                           ,IModuleInstance mi1
                                           ,IModuleInstance mi2)
        {
            IModuleInstance tl1 = getToplevel(mi1);
            IModuleInstance tl2 = getToplevel(mi2);

            IModule md1 = args.Repository.Find(tl1.ModulePath);
            IModule md2 = args.Repository.Find(tl2.ModulePath);

            string st2 = GetHomeLocationTL(md2, tl2);

            // This is asymmetric: a pool location on mi2 matches any location of mi1, but a pool
            // location on mi1 does not.
            return StrEqCI(GetHomeLocationTL(md1, tl1), st2)
                   || StrEqCI("POU Pool", st2);
        }

        #endregion


        /// <summary>
        /// Heuristically tell whether two locations refer to the same device.
        /// Empty strings are not equal to anything for this function.</summary>
        /// 
        public static bool DeviceEq(string stAppPath1,
                                     string stAppPath2)
        {
            if (stAppPath1 == "" || stAppPath2 == "") {
                return false;
            }

            DPath path1 = new DPath(stAppPath1);
            DPath path2 = new DPath(stAppPath2);
            // Only the first path component, the device, is compared, and case is ignored. For
            // example, "Dev.A" and "dev.B" are equal.
            return StrEqCI(path1[0], path2[0]);
        }


        /// <summary>
        /// Return the toplevel Module instances of project <c>nProj</c>.
        /// </summary>
        /// 
        public static IEnumerable<IModuleInstance> GetToplevel(int nProj)
        {
            // Instances are sorted by instance name, ignoring case, which gives a stable order.
            return Fun.Sorted(CmpInstName, GetToplevelU(nProj));
        }

        /// <summary>
        /// Unsorted enumeration of toplevel instances.
        /// </summary>
        public static IEnumerable<IModuleInstance> GetToplevelU(int nProj)
        {
            return Fun.Map(OH.Resolve<IModuleInstance>
                          ,OH.EnumRoots<IModuleInstanceObject>(nProj));
        }

        private static int CmpInstName(IModuleInstance mi1, IModuleInstance mi2) { return
            StrCmpCI(mi1.InstanceName, mi2.InstanceName); }        

        public static IModuleInstance GetToplevelInstByName(IEnumerable<IModuleInstance> toplevel, string stName) {
            return Fun.Find((IModuleInstance tl) => StrEqCI(stName, tl.InstanceName), toplevel);
        }

        /// <summary>
        /// Return the unique toplevel instance in which this module instance is contained.
        /// </summary>
        /// 
        public static IModuleInstance GetToplevelInst(IModuleInstance mi)
        {
            IModuleInstance miT = mi;
            // Walk up the Parent chain. The instance that has no parent is the top-level one.
            while (miT.Parent != null) {
                miT = miT.Parent;
            }

            return miT;
        }
       
        public static IModuleInstanceObject GetToplevelInst(IModuleInstanceObject mio)
        {
            IMetaObjectStub mos = OH.FindRoot(OH.GetStub(mio));
            return OH.Resolve<IModuleInstanceObject>(mos);
        }

        // path of FB instance names from the toplevel, optionally prefixed with the GVL name
        public static DPath GetInstFBPath(IModuleRepository mrep
                                         ,IModuleInstance mi
                                         ,bool bPrefixWithGVLName)
        {
            // Root first. The first element is the top-level instance, whose GVL name can serve as
            // the leading path component.
            IEnumerable<IModuleInstance> mis = Fun.Reversed(Ancestors(mi));

            IModuleInstance mit = Fun.First(mis);
            IModule mdt = mrep.Find(mit.ModulePath);

            List<string> sts = new List<string>();

            if (bPrefixWithGVLName) {
                sts.Add(GetGVLName(mdt, mit));
            }
            sts.AddRange(Fun.Map((IModuleInstance mi_) => GetInstFBName(mrep, mi_),
                                 "",
                                 mis));
            return new DPath(sts);
        }

        public static DPath GetInstFBPath(IModuleRepository mrep
                                         ,IModuleInstance mi)
        {
            return GetInstFBPath(mrep, mi, false);
        }

        /// <summary>
        /// Complete instance path of <c>mi</c>, starting from the toplevel.
        /// </summary>
        /// 
        public static DPath GetInstancePath(IModuleInstance mi)
        {
            return new DPath(Fun.Map(GetInstName
                                    ,""
                                    ,Fun.Reversed(Ancestors(mi))));
        }


        /// <summary>
        /// Retrieve the FB instance name corresponding to 
        /// the module instance from the viewpoint of the parent.
        /// </summary>
        /// 
        public static string GetInstFBName(IModuleRepository mrep
                                          ,IModuleInstance mi)
        {
            return PrependPrefix(GetInstFBPrefix(mrep, mi), mi.InstanceName);
        }

        private static string PrependPrefix(string stPrefix, string st)
        {
            // The prefix is not doubled. With prefix "INST_", the name "inst_Motor" is returned as
            // it is, while "Motor" becomes "INST_Motor".
            if (st.StartsWith(stPrefix, StringComparison.InvariantCultureIgnoreCase)) {
                return st;
            }
            return stPrefix + st;
        }

        private static string GetInstFBPrefix(IModuleRepository mrep
                                          ,IModuleInstance mi)
        {
            if (mi.ToplevelInfo != null) {
                // A top-level instance is reached through its GVL variable, so its name gets no
                // slot prefix.
                return ""; // toplevel modules have a GVL var
            }
            IModuleInstance miParent = mi.Parent;
            IModule mdParent = mrep.Find(miParent.ModulePath);

            // find name of connected slot
            IModuleSlotDecl msd = null;
            // Search every slot of the parent for the connection that points at mi, skipping
            // ChildModule connections. The inner break only leaves the inner loop, and the msd
            // check after it sits inside that loop, so the outer loop keeps scanning the remaining
            // slots.
            foreach (ISlotInstance si in miParent.Slots) {
                foreach (IModuleConnection mc in si.Modules) {
                    if (mc.Ownership != ESlotOwnership.ChildModule && mc.Target == mi) {
                        msd = ModuleRepository.FindSlot(mdParent, si.SlotId);
                        break;
                    }
                    if (msd != null) {
                        break;
                    }
                }
            }
            string stPrefix;

            // msd is dereferenced without a null check, so mi has to be connected to its parent
            // through one of the parent's slots.
            string stPrefixSlot = msd.InstPrefix;
            // The prefix is chosen in order: the slot's InstPrefix, then the parent module's
            // InstPrefix, then DEFAULT_INST_PREFIX. An empty string at either level is kept and
            // means no prefix.
            if (stPrefixSlot != null) {
                stPrefix = stPrefixSlot;
            } else {
                stPrefix = mdParent.MetaData.InstPrefix;
            }

            if (stPrefix == null) {
                stPrefix = DEFAULT_INST_PREFIX;
            }

            return stPrefix;
        }
        
        private static string GetInstName(IModuleInstance mi)
        {
            return mi.InstanceName;
        }

        /// <summary>
        /// Enumerate the ancestors of a module instance, starting with <c>mi</c> itself.
        /// </summary>
        /// 
        public static IEnumerable<IModuleInstance> Ancestors(IModuleInstance mi)
        {
            // The sequence starts with mi itself and ends at the top-level instance, stopping when
            // Parent is null.
            return Fun.IterateNull(mi,
                                   (IModuleInstance mi_) => mi_.Parent);
        }

        /// <summary>
        /// Compute the GVL name corresponding to the instance name of toplevel instance <c>tl</c>.
        /// </summary>
        /// <param name="md">module definition of the module to which module instance 'tl' corresponds</param>
        /// <param name="tl">instance of module 'md'</param>
        /// 
        public static string GetGVLName(IModule md, IModuleInstance tl)
        {
            return GetGVLName(md.ToplevelInfo.GVLName, tl.InstanceName);
        }

        public static bool ModuleNameMatches(IModule md, IModuleInstance mi)
        {
            return ModuleNameMatches(md.ModuleName, mi);
        }

        /// <summary>
        /// Find out whether the name of a module equals the last module in a module path of a module instance.
        /// </summary>
        public static bool ModuleNameMatches(string stModuleName, IModuleInstance mi)
        {
            DPath dpModulePath = new DPath(mi.ModulePath);
            // Only the last component of the module path is compared, and case is ignored.
            return StrEqCI(stModuleName, dpModulePath[dpModulePath.NumComponents - 1]);
        }

        /// <summary>
        /// Replaces occurence of %INSTANCENAME% in the GVL name;
        /// 'GVL_MODULE' if stGVLNameRaw is empty
        /// </summary>
        public static string GetGVLName(string stGVLNameRaw
                                       ,string stInstanceName)
        {
         
                if (stGVLNameRaw != "") {
                    // The whole raw name is upper-cased before replacing, so the placeholder
                    // matches in any case, but the inserted instance name keeps its own case.
                    string stGVLNameUp = stGVLNameRaw.ToUpperInvariant();
                    return stGVLNameUp.Replace("%INSTANCENAME%"
                                              ,stInstanceName);
                } else {
                    return "GVL_MODULE";                    
                }
        }  

        public static bool IsValidModuleName(string stName)
        {
            if (stName == null)
                throw new ArgumentNullException("stName");

            // An IEC identifier is required, with no leading or trailing underscore and at most
            // 255 characters.
            return CompileInfo.IsIECIdent(stName)
                     && stName[0] != '_'
                     && stName[stName.Length - 1] != '_'
                     && stName.Length <= 255;
        }
        
        /// <summary>
        /// Has <paramref name="mso"/> a free connection according to <paramref name="msd"/>?
        /// </summary>
        /// 
        public static bool IsSlotFree(IModuleSlotObject mso, IModuleSlotDecl msd)
        {
            // A MaxConnections of zero means the slot has no limit.
            return msd.MaxConnections == 0
                   || mso.NumConnections < msd.MaxConnections;
        }


        public static bool ModuleInstanceEq(IModuleInstance mi1
                                           ,IModuleInstance mi2)
        {
            // Two nulls count as equal. Otherwise both must be present and have the same
            // InstanceGuid.
            return
                   (mi1 == null && mi2 == null)
                   || (mi1 != null && mi2 != null
                      && mi1.InstanceGuid == mi2.InstanceGuid);
        }


        /// <summary>
        /// replace all dots in string 'st' by underscores; useful for
        /// generation of file names out of module paths.
        /// </summary>
        /// 
        public static string ReplaceDots(string st)
        {
            return st.Replace('.', '_');
        }

        public static string ReplaceBrackets(string st)
        {
            return st.Replace('[', '_')
                     .Replace(']', '_');
        }

        public static string ReplaceDotsBracketsEtc(string st)
        {
            return ReplaceBrackets(ReplaceDots(st))
                     .Replace('#', '_')
                     .Replace(" ", "")
                     .Replace(',', '_');
        }

        /// <summary>
        /// Convenience function for quickly producing a formatted generator info message.
        /// </summary>
        /// 
        public static IMsg InfoMsg(string stFormat, params object[] args)
        {
            // The invariant number format keeps the message text the same regardless of the
            // current culture.
            string st = string.Format(System.Globalization.NumberFormatInfo.InvariantInfo,
                                      stFormat,
                                      args);
            // The position -1 with Guid.Empty ties the message to no particular source location.
            return new Msg(ELogSeverity.Information, st, new SourcePosC(-1, Guid.Empty, -1));
        }

        /// <summary>
        /// Format a timespan using a compound format that is more
        /// expressive than <c>Timespan.ToString()</c>. Indeed, <c>Timespan.ToString()</c> is readily
        /// confused with a point in time, and does not use metric or other units.
        /// </summary>
        public static string FormatTimespan(TimeSpan ts)
        {
            StringBuilder sb = new StringBuilder();

            // TotalHours includes days, so 26.5 hours prints as "26 h 30 m". Once hours are
            // printed, minutes are always printed, even when zero. For example, 1 h 0 m 5.007 s
            // prints as "1 h 0 m 5.007 s", and 5.007 seconds on its own prints as "5.007 s".
            double   dHours   = ts.TotalHours; // fractional hours!
            int      nMinutes = ts.Minutes;
            int      nSeconds = ts.Seconds;
            int      nMillies = ts.Milliseconds;

            bool bSkipMins = true;

            if (dHours >= 1) {
                sb.AppendFormat("{0} h ", (int)Math.Truncate(dHours));
                bSkipMins = false;
            }
            if (nMinutes > 0 || !bSkipMins) {
                sb.AppendFormat("{0} m ", nMinutes);
                bSkipMins = false;
            }
            // Milliseconds are padded to three digits, so 7 ms prints as ".007".
            sb.AppendFormat("{0}.{1:D3} s", nSeconds, nMillies);

            return sb.ToString();
        }


        /// <summary>
        /// <c>IDictionary</c>-Insert function for dictionaries whose values
        /// are <c>List</c>s.
        /// In case key <c>key</c> is missing, a new <c>List</c> is created for value component, before
        /// insertion of <c>val</c>.
        /// </summary>
        /// 
        public static void Insert<K, V>(IDictionary<K, List<V>> dict, K key, V val)
        {
            // A missing key gets an empty list first, so the value can always be appended to an
            // existing list.
            if (!dict.ContainsKey(key)) {
                dict.Add(key, new List<V>());
            }

            dict[key].Add(val);
        }

        #region CHECKING METHOD SIGNATURES

        /// <summary>
        /// Find a method with a certain name, ignoring case, within a
        /// function block declaration. Return
        /// <c>null</c> when none is found.
        /// </summary>
        public static IDecl FindMethod(IDecl dclFB,
                                       string stMethodName)
        {
            return Fun.Find((IDecl dclMthd) => StrEqCI(stMethodName, dclMthd.Name)
                          , dclFB.SubDecls);
        }

        /// <summary>
        /// Check whether a method has arguments (excluding the first entry
        /// of the 'outputs' array).
        /// </summary>
        public static bool MethodHasArguments(IDecl dclMthd)
        {
            // The first Outputs entry is skipped, so a method whose only output is that entry
            // still counts as having no arguments.
            return !Fun.IsEmpty(Fun.Join(dclMthd.Inputs
                                        ,Fun.DropN(1
                                                  ,dclMthd.Outputs)
                                        ,dclMthd.InOuts)
                               );
        }

        /// <summary>
        /// Find out whether a function block declaration declares a method named <c>stMethodName</c>
        /// with argument types of precisely <c>inTypes</c> for inputs etc.
        /// (the return type is not checked).
        /// </summary>
        /// 
        public static EMethodCheckRes HasMethodWithSignature(IDecl dclFB
                                       ,string stMethodName
                                       ,IEnumerable<string> inTypes
                                       ,IEnumerable<string> outTypes
                                       ,IEnumerable<string> inOutTypes
                                       ,out IDecl dclM)
        {
            dclM = FindMethod(dclFB, stMethodName);
            if (dclM == null) {
                return EMethodCheckRes.MethodNotFound;
            }
            // The first Outputs entry is included in this comparison, so outTypes has to list it
            // too. MethodHasArguments, by contrast, skips that entry.
            if (!CompareSequences(EqType, dclM.Inputs, inTypes)
                || !CompareSequences(EqType, dclM.Outputs, outTypes)
                || !CompareSequences(EqType, dclM.InOuts, inOutTypes)) {
                return EMethodCheckRes.WrongSignature;
            }
            return EMethodCheckRes.OK;
        }

        private static bool CompareSequences<U, V>(Fun2<U, V, bool>  eq
                                                  ,IEnumerable<U> us
                                                  ,IEnumerable<V> vs)
        {
            IEnumerator<U> eU = us.GetEnumerator();
            IEnumerator<V> eV = vs.GetEnumerator();

            bool bMoveU = eU.MoveNext();
            bool bMoveV = eV.MoveNext();

            // Walk both sequences in lockstep and stop at the first pair that differs or as soon
            // as either one runs out. For example, three inputs compared with two expected types
            // stops with one input still left.
            for ( ; bMoveU && bMoveV && eq(eU.Current, eV.Current)
                  ; bMoveU = eU.MoveNext(), bMoveV = eV.MoveNext()) {
            }

            // The sequences match only if both ran out together. A shorter or longer sequence
            // fails, and a mismatch also fails because both enumerators are left positioned on an
            // element.
            return !bMoveU && !bMoveV;
        }

        private static bool EqType(IVar v, string stType)
        {
            return StrEqCI(v.Type.Name, stType);
        }

        #endregion

        #region RETRIEVING QUALIFIED NAMES
       
         /// <summary>
        /// A qualified module path has the form 
        /// 'Lib1.Libx.Module_1',
        /// whereas a module path as stored in a <c>IModule</c> object consists only of the
        /// unqualified 'Module_1' portion.
        /// </summary>
        public static string GetQualifiedModulePath(int nProj, IModule md)
        {
            int nModuleLib = md.Declaration.DeclSyn.Pos.ProjectHandle;

            // An empty string is returned when the project handle of the module's declaration does
            // not name an existing project.
            if (OH.ProjectExists(nModuleLib)) {
                DPath dpLib = LibH.GetNamespaceFromLibHandle(nProj, Guid.Empty, nModuleLib);
                return (dpLib + md.ModuleName).ToString();
            }

            return "";            
        }

        /// <summary>
        /// A qualified FB name has the form 
        /// 'Lib1.Libx.MyFB',
        /// whereas the name of the declaration consists only of the
        /// unqualified 'MyFB' portion.
        /// </summary>
        public static string GetQualifiedFBName(int nProj, IDecl dcl)
        {
            // Only function block declarations are accepted, and a null dcl throws the same
            // exception.
            if (dcl == null || dcl.DeclType != EDeclType.DECLTYPE_FUNCTIONBLOCK) {
                throw new System.ArgumentException("dcl");
            }

            int nModuleLib = dcl.Pos.ProjectHandle;
            
            DPath dpLib = LibH.GetNamespaceFromLibHandle(nProj, Guid.Empty, nModuleLib);
            
            return (dpLib + dcl.Name).ToString();
        }       

        /// <summary>
        /// Retrieve namespace of library from which Module Base library comes.
        /// </summary>
        public static string GetModuleBaseLibNamespace(int nProj, ICompileInfo ci)
        {
            return GetLibNamespace(nProj, ci, LibH.GetModuleBaseLibHandle);
        }

        /// <summary>
        /// Retrieve namespace of library from which Persistence library comes.
        /// </summary>
        public static string GetPersistenceLibNamespace(int nProj, ICompileInfo ci)
        {
            return GetLibNamespace(nProj, ci, LibH.GetPersistenceLibHandle);
        }

        private static string GetLibNamespace(int nProj, ICompileInfo ci, Fun1<ICompileInfo, int> getHandle)
        {
            int nModuleLib = getHandle(ci);

            // A handle of -1 means the library is not present, and null is returned for it.
            if (nModuleLib == -1) {
                return null;
            }

            DPath dpLib = LibH.GetNamespaceFromLibHandle(nProj, Guid.Empty, nModuleLib);
            return dpLib.ToString();
        }
        
        #endregion       

        #region TASK CONFIG
        public static bool TaskExists(IModule mdTl, IModuleTaskRef tr)
        {
            // A standard task ref exists if the module declares info for that task. A custom ref
            // exists if a custom task's method name matches, ignoring case. Any other kind of ref
            // counts as missing.
            if (tr is IModuleTaskRefStandard) {
                IModuleTaskRefStandard trStd = (IModuleTaskRefStandard)tr;
                return mdTl.ToplevelInfo.GetStandardTaskinfo(trStd.Task) != null;
            }

            if (tr is IModuleTaskRefCustom) {
                IModuleTaskRefCustom trCus = (IModuleTaskRefCustom)tr;
                return Fun.Exists<IModuleCustomTaskInfo>(mdTl.ToplevelInfo.CustomTasks,
                                                         cti => StrEqCI(trCus.TaskName, cti.MethodName));
            }
            return false;
        }
        
        public static IModuleTaskRef GetRefForStandardTask(EStandardTask task)
        {
            return new TaskRefStandard(task);
        }

        public static IModuleTaskRef GetRefForCustomTask(IModuleCustomTaskInfo imcti)
        {
            return new TaskRefCustom(imcti.MethodName);
        }

        /// <summary>
        /// If the toplevel info has an input-output task, return that task (in form of its task ref),
        /// else return null
        /// </summary>
        /// 
        public static IModuleTaskRef CreateDefaultIoTaskRef(IModuleToplevelInfo tli)
        {       
            // Standard tasks are checked in INIT, CYCLIC, EXIT order and before custom tasks, so
            // the first task flagged HAS_IOINPUT wins.
            foreach (EStandardTask task in GenH.StandardTasks) {
                IModuleStandardTaskInfo imti = tli.GetStandardTaskinfo(task);
                if (imti == null) {
                    continue;
                }

                if ((imti.Flags & EModuleStandardTaskFlags.IoTask) != 0) {
                    return GetRefForStandardTask(task);
                }
            }

            foreach (IModuleCustomTaskInfo cti in tli.CustomTasks) {
                if ((cti.Flags & EModuleCustomTaskFlags.IoTask) != 0) {
                    return GetRefForCustomTask(cti);
                }
            }

            return null;
        }


        #endregion        
    }

    #endregion
}
