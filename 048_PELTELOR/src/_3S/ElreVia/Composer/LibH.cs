using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// We have to apply the "qualified only" access algorithms so that g_ stuff from external
    /// libraries becomes visible. This is achieved by using an algorithms object that is identified
    /// by a dedicated GUID here.
    /// 
    /// We also locate the input assistant category that that are responsible for providing suggestions 
    /// for libman entries.
    /// </summary>
    public static class LibH
    {
        public const String AC_MODULEBASE = "AC_ModuleBase";
        public const String COMPANY_3S = "PELTELOR - Smart Software Solutions GmbH";

        // from the Composer Input Assistant:
        private static readonly Guid GUID_IA_CAT_AVAILABLE_VISUS_PROJECT = new Guid("{B981DCD0-21EC-4768-9C1A-317F4AD7CD6C}");
        private static readonly Guid GUID_IA_CAT_AVAILABLE_VISUS_LIBS = new Guid("{0CA12F01-4BE6-4D03-92DA-A403EF548192}");

        // defined in CodeMeter for the CCodeSearchAlgorithmsFactory:
        private static readonly Guid GUID_VISU_SEARCH_ALOGRITHMS = new Guid("{A27D413D-C3A5-4A98-8CD6-CAD2D059DA44}");

        // the object for the LibraryManager itself, from ELREVIAV2 in LibMan/Extension/CLibManExtFactory.cpp:
        private static readonly Guid GUID_LIBMANOBJ_OBJ = new Guid("{ADB5CB65-8E1D-4a00-B70A-375EA27582F3}");

        public static Core.IProject GetProjectFromHandle(int nProj)
        {
            return Fun.Find((Core.IProject prj) => prj.Handle == nProj, SystemInstances.Engine.Projects.Projects);
        }

        /// <summary>
        /// Throws ArgumentException when no loaded project has handle nProjLib, so a null project
        /// never reaches GetNamespaceFromLibProject.
        /// </summary>
        // The forms without library information that the part's callers use.
        public static DPath GetNamespaceFromLibHandle(int nProj, Guid gdApp, int nProjLib)
        {
            return GetNamespaceFromLibHandle(nProj, gdApp, nProjLib, CompileInfo.PCU.CreateLibInfo());
        }

        public static DPath GetNamespaceFromLibProject(int nProj, Guid gdApp, Core.IProject pro)
        {
            return GetNamespaceFromLibProject(nProj, gdApp, pro, CompileInfo.PCU.CreateLibInfo());
        }

        public static DPath GetNamespaceFromLibHandle(int nProj, Guid gdApp, int nProjLib, IGetLibInformation libInfo)
        {
            Core.IProject proLib = GetProjectFromHandle(nProjLib);
            
            if (proLib == null)
            {
                throw new ArgumentException("nProjLib");
            }

            return GetNamespaceFromLibProject(nProj, gdApp, proLib, libInfo);
        }

        /// <summary>
        /// Three outcomes: DPath.Empty for a non-library project, null when the library cannot be
        /// reached from the primary project's library manager tree for gdApp, otherwise the
        /// namespace path of the library manager items leading to it.
        /// </summary>
        public static DPath GetNamespaceFromLibProject(int nProj, Guid gdApp, Core.IProject pro, IGetLibInformation libInfo)
        {
            if (pro == null) throw new ArgumentNullException("pro");

            if (pro.Library)
            {
                // The path search starts in the project nProj, so that handle must name a loaded
                // project.
                Core.IProject proPrimary = GetProjectFromHandle(nProj);
                if (proPrimary == null)
                {
                    throw new ArgumentException("nProj");
                }

                // find the Libman Item object for project proPrimary and Guid gdPrimaryAppGuid
                Stack<ILibManItem> itemPath = new Stack<ILibManItem>();
                bool found = GetItemPathFromProjectRec(itemPath, proPrimary, gdApp, pro, libInfo);
                if (found)
                {
                    // A Stack enumerates from its top, so the mapped namespaces are reversed
                    // before they form the path.
                    return new DPath(Fun.Reversed<String>(Fun.Map((ILibManItem lmi) => lmi.Namespace, itemPath)));
                }

                return null;
            }

            return DPath.Empty;
        }

        public static bool GetItemPathFromProjectRec(Stack<ILibManItem> itemPath, Core.IProject proToLookIn, Guid gdApp, Core.IProject proToLookFor, IGetLibInformation libInfo)
        {
            return CompileInfo.PCU.GetItemPathFromProjectRec(itemPath, proToLookIn, gdApp, proToLookFor, libInfo);
        }

        /// <summary>
        /// Retrieve the libman object from the given nProj and gdApp pair.
        /// </summary>
        private static IEnumerable<ILibManObject> GetLibMans(int nProj, Guid gdApp)
        {
            // Keeps library managers at the root (ParentObjectGuid is Guid.Empty) as well as those
            // directly under gdApp, so pool libraries are searched along with the application's
            // own. Resolution is lazy and happens during enumeration.
            return Fun.Map<IMetaObjectStub, ILibManObject>(
                    OH.Resolve<ILibManObject>,
                    Fun.Filter((IMetaObjectStub mos) => (mos.ParentObjectGuid == Guid.Empty || mos.ParentObjectGuid == gdApp),
                        OH.EnumAllTS<ILibManObject>(nProj)));
        }

        /// <summary>
        /// Retrieving the AC's libman object's Guid.
        /// </summary>
        public static Guid GetAppLibManGuid(int nProj, Guid gdApp)
        {
            // Only direct children of gdApp count, and the first one wins. Guid.Empty means the
            // application has none.
            var liblist = ListH.Create(OH.EnumChildrenTS<ILibManObject>(nProj, gdApp));

            return liblist.Count == 0 ? Guid.Empty : liblist[0].ObjectGuid;
        }


        /// <summary>
        /// Retrieve the Global Library Manager from the given project.
        /// </summary>
        public static ILibManObject GetPoolLibMan(int nProj)
        {
            // The pool library manager is the first root library manager object. Null when the
            // project has none.
            var liblist = ListH.Create(OH.EnumRoots<ILibManObject>(nProj));

            return liblist.Count > 0 ? OH.Resolve<ILibManObject>(liblist[0]) : null;
        }

        public static Core.IProject GetProjectFromLibManItem(ILibManItem lmi)
        {
            // Non-library projects are filtered out, so an item whose id resolves to a plain
            // project yields null.
            Core.IProject pro = GetProjectById(GetProjectIdFromLibManItem(lmi));

            return (pro != null && pro.Library) ? pro : null;
        }

        /// <summary>
        /// Any exception thrown while reading the item's properties is swallowed and yields null. A
        /// placeholder's EffectiveResolution takes precedence over ManagedLibrary.
        /// </summary>
        public static IManagedLibrary GetManagedLibFromLibManItem(ILibManItem lmi)
        {
            try
            {

                IPlaceholderLibManItem plh = lmi as IPlaceholderLibManItem;
                IManagedLibManItem mlh = lmi as IManagedLibManItem;

                // A placeholder is resolved only when it either has a valid `EffectiveResolution`
                // property (resolved libs sometimes have this) or it has a valid `ManagedLibrary`
                // property (libs resolved via the #pragma directive or the Migrate Libraries tool sometimes have this).
                //
                // Friendly notice: do not skip the null checks below, C# can't
                // coalesce an exception here :P
                
                // If the placeholder is resolved, just use it
                if (plh != null && plh.EffectiveResolution != null)
                    return plh.EffectiveResolution;

                // Or get the managed lib from the item
                if (mlh != null)
                {
                    var mlib = mlh.ManagedLibrary;
                    
                    if (mlib != null)
                        return mlh.ManagedLibrary;
                }
            }
            catch {
                // Swallow every exception
            }

            // No cry, no lib.
            return null;
        }

        /// <summary>
        /// The managed library's DisplayName is used as the project id when the item resolves.
        /// Otherwise the item's own Name is used.
        /// </summary>
        private static string GetProjectIdFromLibManItem(ILibManItem lmi)
        {
            IManagedLibrary mL = GetManagedLibFromLibManItem(lmi);
            if (mL != null)
            {
                return mL.DisplayName;
            }


            return lmi.Name;
        }

        public static Core.IProject GetProjectById(string stId)
        {
            var projects = SystemInstances.Engine.Projects;

            // An empty id selects the primary project. Any other id is matched case-insensitively
            // against the loaded projects' ids, and null means no match.
            if (stId == "")
            {
                return projects.PrimaryProject;
            }
            else
            {
                return Fun.Find((Core.IProject pro) => GenH.StrEqCI(stId, pro.Id), projects.Projects);
            }
        }

        /// <summary>
        /// Searches the pool library manager and the managers under gdApp. The first
        /// case-insensitive title match whose project is loaded wins, and -1 means no such library.
        /// </summary>
        public static int GetLibraryHandle(int nProj, Guid gdApp, String stLibTitle)
        {
            var libs = GetLibMans(nProj, gdApp);

            foreach (var lib in libs)
            {
                foreach (var lmi in lib.GetAllLibraries(false))
                {
                    var mI = GetManagedLibFromLibManItem(lmi);

                    if (mI != null && GenH.StrEqCI(mI.Title, stLibTitle))
                    {
                        var prj = GetProjectById(mI.DisplayName);
                        if (prj != null)
                        {
                            return prj.Handle;
                        }
                    }
                }
            }

            return -1;
        }


        #region Visu handling
        /// <summary>
        /// Retrieve all of the qualified names of available visualizations
        /// (from the primary project, and the libraries).
        /// </summary>
        public static IEnumerable<IMetaObjectStub> GetAvailableVisualizations(int nProj, Guid gdApp)
        {
            IInputAssistantCategory iacProject = ObjHelper.CreateInstance<IInputAssistantCategory>(GUID_IA_CAT_AVAILABLE_VISUS_PROJECT);
            IInputAssistantCategory iacLibs = ObjHelper.CreateInstance<IInputAssistantCategory>(GUID_IA_CAT_AVAILABLE_VISUS_LIBS);

            // The input assistant categories are queried with the first child of the application
            // object as context. It stays Guid.Empty when gdApp is empty or the application has no
            // children.
            Guid gdDummy = Guid.Empty;
            if (gdApp != Guid.Empty)
            {
                IMetaObjectStub mosApp = OH.GetStub(nProj, gdApp);
                foreach (IMetaObjectStub mosAppChild in OH.EnumChildren(mosApp))
                {
                    gdDummy = mosAppChild.ObjectGuid;
                    break;
                }
            }

            IInputAssistantItem[] iiaItemsProject = iacProject.GetItems(false, nProj, gdDummy);
            IInputAssistantItem[] iiaItemsLibs = iacLibs.GetItems(false, nProj, gdDummy);

            // Project items come before library items. Qualified names that no longer resolve to a
            // visualization are skipped. Because this is an iterator, nothing runs until the
            // result is enumerated.
            foreach (IInputAssistantItem iia in Fun.Join<IInputAssistantItem>(new IEnumerable<IInputAssistantItem>[] { iiaItemsProject, iiaItemsLibs }))
            {
                IMetaObjectStub mos = FindVisuByQualifiedName(nProj, gdApp, iia.QualifiedName);
                if (mos != null)
                {
                    yield return mos;
                }
            }
        }

        /// <summary>
        /// Retrieve a qualified name of the Visu, which should
        /// be the namespace of the library that the visu
        /// lives in, if any.
        /// </summary>
        public static String GetQualifiedVisuName(int nProj, Guid gdApp, IMetaObjectStub mos)
        {
            // A fresh search algorithms object is created per call.
            IVisualObjectSearchAlgorithms2 voa = SearchHelper();
            return voa.GetVisualizationPathWithContext(mos.ProjectHandle, mos.ObjectGuid, nProj, gdApp);
        }

        public static IMetaObjectStub FindVisuByQualifiedName(int nProj, Guid gdApp, String stQualName)
        {
            IVisualObjectSearchAlgorithms2 voa = SearchHelper();

            int nProjFound = 0;
            Guid gdFound = Guid.Empty;
			// nProjFound and gdFound are only read when the search succeeds. A failed search
			// yields null.
			if(voa.FindVisualization(stQualName, nProj, gdApp, ref nProjFound, ref gdFound))
			{
				return OH.GetStub(nProjFound, gdFound);
			}
			
			return null;
        }

        /// <summary>
        /// If the default pseudo-search algorithms aren't applied, 'V' and 'P' are local to
        /// the library (Rule 4.4), and they're available for all projects in the Composer
        /// IA.
        /// However, during BuildForMeta, which is done with all projects beeing in memory,
        /// it happens that the pseudo visu is unqualified, and does e.g. refer to something
        /// like 'V.TestVisu' which resolves to the visu *Test*Visu in the first lib, regardless
        /// of the containing library.
        /// Because of this, the default algorithms are used.
        /// </summary>
        private static IVisualObjectSearchAlgorithms2 SearchHelper()
        {
            return ObjHelper.CreateInstance<IVisualObjectSearchAlgorithms2>(GUID_VISU_SEARCH_ALOGRITHMS);
        }
        #endregion

        #region Version- and Company-specific stuff
        /// <summary>
        /// Retrieve the version of the given library project from its ProjectInfoObject.
        /// </summary>
        public static System.Version GetLibVersion(Core.IProject prj)
        {
            // Null when the project has no project information object or no Version value. The
            // cast throws InvalidCastException if the stored value is not an IVersion.
            IProjectInfoObject pio = GetProjectInfo(prj);
            if (pio == null || !pio.ContainsValue("Version"))
            {
                // Project does not contain project information or version
                return null;
            }

            IVersion mv = (IVersion)pio.GetValue("Version");

            return mv.ToVersion();
        }

        /// <summary>
        /// Retrieve the company of the given library project from its ProjectInfoObject.
        /// See <see cref="LibH.GetLibVersion"/>. 
        /// </summary>
        public static String GetLibCompany(Core.IProject prj)
        {
            IProjectInfoObject pio = GetProjectInfo(prj);
            if (pio == null || !pio.ContainsValue("Company"))
            {
                // Project not having project information or the valid field.
                return null;
            }

            object ovl = pio.GetValue("Company");
            // A present but null Company value yields the resource message text rather than null.
            // Null is returned only when the field or the project information is missing.
            if (ovl == null)
            {
                return Strings.Dlg_Module_Err_CompanyNameNull;
            }
            else {
                return ovl.ToString();
            }
        }

        /// <summary>
        /// Uses the first root project information object of prj, which must be non-null. Null when
        /// there is none.
        /// </summary>
        private static IProjectInfoObject GetProjectInfo(Core.IProject prj)
        {
            IEnumerable<IMetaObjectStub> stubs = OH.EnumRoots<IProjectInfoObject>(prj.Handle);

            if (!Fun.IsEmpty(stubs))
            {
                IProjectInfoObject objProjInfObj = OH.Resolve<IProjectInfoObject>(stubs.First());
                return objProjInfObj;
            }

            return null;
        }
        #endregion

        #region Namespace retrieval

        public static int FindLibByNamespace(int nProj, String stNamespace, out ILibManItem foundLib)
        {
            // Null or non-identifier namespaces and unknown project handles throw. Every other
            // failure returns -1 with foundLib set to null.
            if (stNamespace == null || !CompileInfo.IsIECIdent(stNamespace))
            {
                throw new ArgumentException("Invalid namespace");
            }
            else if (GetProjectFromHandle(nProj) == null)
            {
                throw new ArgumentException("Invalid project handle");
            }

            // Get the pool libman
            ILibManObject lmo = GetPoolLibMan(nProj);
            
            // If the primary project lacks a pool library manager - there's not much we can do
            if (lmo == null)
            {
                foundLib = null;
                return -1;
            }

            // Search for a lib item with the given namespace qualifier string the libraries
            // manager knows
            foreach (ILibManItem lmi in lmo.GetAllLibraries(false))
            {
                // The comparison is case-insensitive. The first matching item decides the result:
                // if its project is not loaded, -1 is returned without looking further.
                if (GenH.StrEqCI(stNamespace, lmi.Namespace))
                {
                    Core.IProject pro = GetProjectFromLibManItem(lmi);

                    if (pro != null)
                    {
                        foundLib = lmi;
                        return pro.Handle;
                    }
                    else
                    {
                        // The library item's project can not be loaded.
                        foundLib = null;
                        return -1;
                    }
                }
            }

            // library with the namespace isn't in the primary config
            foundLib = null;
            return -1;
        }

        /// <summary>
        /// Convenience overload that discards the found library item.
        /// </summary>
        public static int FindLibByNamespace(int nProj, String stNamespace)
        {
            ILibManItem unused;
            return FindLibByNamespace(nProj, stNamespace, out unused);
        }

        /// <summary>
        /// Find the pool library in the primary project that fits title and
        /// company.
        /// </summary>
        public static int FindPoolLibByTitleAndCompany(String stTitle, String stCompany)
        {
            // Always searches the primary project's pool library manager, not a caller-supplied
            // project.
            Core.IProject prjPrimary = Common.PrimaryProject();
            if (prjPrimary == null) {
                return -1;
            }

            ILibManObject lmo = GetPoolLibMan(prjPrimary.Handle);
            if (lmo == null) {
                return -1;
            }

            // The cast throws InvalidCastException if the system library loader does not implement
            // ILibraryLoader8.
            ILibraryLoader8 ll = (ILibraryLoader8)OH.GetSystemInstance<ILibraryLoader>();
            foreach (ILibManItem lmi in lmo.GetAllLibraries(true))
            {
                // The first item resolving to the title and company decides the result. If its
                // project is not loaded, the result is -1 even when later items would match.
                if (ResolvesToLibFromCompany(ll, lmi, stTitle, stCompany))
                {
                    Core.IProject pro = GetProjectFromLibManItem(lmi);
                    return (pro == null ? -1 : pro.Handle);
                }
            }

            return -1;
        }

        private static bool ResolvesToLibFromCompany(
            ILibraryLoader8 ll,
            ILibManItem lmi,
            String stLibTitle,
            String stCompanyName)
        {
            // Title and company are parsed from the managed library's display name and compared
            // case-insensitively. The version is ignored, so any version matches. Unresolved items
            // and unparseable names give false.
            IManagedLibrary mLib = GetManagedLibFromLibManItem(lmi);

            if (mLib == null)
            {
                return false;
            }

            String stTitle, stVersion, stCompany;
            if (!ll.ParseDisplayName(mLib.DisplayName, out stTitle, out stVersion, out stCompany))
            {
                return false;
            }

            return GenH.StrEqCI(stLibTitle, stTitle) && GenH.StrEqCI(stCompanyName, stCompany);
        }

        public static String GetResolutionString(String stTitle, String stVersion, String stCompany)
        {
            // this is how the LibMan does it:
            return String.Format("{0}, {1} ({2})", stTitle, stVersion, stCompany);
        }

        #endregion

        #region Misc. Libman functions and data

        public static int GetModuleBaseLibHandle(ICompileInfo ci)
        {
            return ci.FindPoolLibByTitleAndCompany(LibH.AC_MODULEBASE, LibH.COMPANY_3S);
        }

        public static int GetPersistenceLibHandle(ICompileInfo ci)
        {
            return ci.FindPoolLibByTitleAndCompany("AC_Persistence", LibH.COMPANY_3S);
        }
        
        public static IList<ILibManItem> GetAllPoolLibs(int nProj)
        {
            ILibManObject lmo = GetPoolLibMan(nProj);
            if (lmo == null)
            {
                // Returns an empty collection rather than null, so callers can always iterate.
                return Fun.Tuple<ILibManItem>();
            }

            return lmo.GetAllLibraries(true);
        }

        public static ICollection<ILibManItem> GetAllModuleLibItems(int nProj, ICompileInfo ci, IModuleRepository mrep)
        {
            Core.IProject pro = GetProjectFromHandle(nProj);

            // Used as a set: several modules declared in the same project collapse to one handle.
            IDictionary<int, bool> modProjHandles = new Dictionary<int, bool>();

            // obviously, the base libs implicitly have to be added:
            foreach (IModule mod in mrep.AllModules)
            {
                modProjHandles[mod.Declaration.DeclSyn.Pos.ProjectHandle] = true;
            }

            // The module base library is included even when no module is declared in it.
            int nModuleBaseProjHandle = GetModuleBaseLibHandle(ci);
            if (nModuleBaseProjHandle != -1)
            {
                modProjHandles[nModuleBaseProjHandle] = true;
            }

            IDictionary<ILibManItem, bool> indirectDeps = new Dictionary<ILibManItem, bool>();

            // this are all project handles of those modules with generated code must link to:
            foreach (int nModuleProjHandle in modProjHandles.Keys)
            {
                Core.IProject proModule = GetProjectFromHandle(nModuleProjHandle);
                // Modules of the primary project need no library manager item and are skipped.
                if (!proModule.Primary)
                {
                    // now find the LibManItem denoting the library
                    Stack<ILibManItem> itemPath = new Stack<ILibManItem>();
                    // The bottom of the path is the item in pro's own library manager; a module
                    // project that is not reachable from there gives no item.
                    if (GetItemPathFromProjectRec(itemPath, pro, Guid.Empty, proModule, CompileInfo.PCU.CreateLibInfo()) && itemPath.Count != 0)
                        indirectDeps[Fun.Last(itemPath)] = true;
                }
            }

            // Keys of a dictionary, so each library manager item appears at most once.
            return indirectDeps.Keys;
        }
        #endregion

        #region LibMan object manipulation functions

        /// <summary>
        /// The placeholder item is created once, outside the action. Every redo adds that same
        /// instance again.
        /// </summary>
        public static IUndoableAction AddPlaceholderLibAction(int nProj, Guid gdLMO, String stPlaceholderName, String stDefaultResolution)
        {
            ILibManObject3 lmo = OH.Resolve<ILibManObject3>(nProj, gdLMO);

            ILibManItem lmi = lmo.CreatePlaceholderLibManItem(stPlaceholderName, stDefaultResolution, -1);

            return AddLibItemActionInternal(nProj, gdLMO, lmi, "Adding placeholder library " + stPlaceholderName);
        }

        public static IUndoableAction AddLibItemAction(int nProj, Guid gdLMO, ILibManItem lmi)
        {
            return AddLibItemActionInternal(nProj, gdLMO, lmi, "Adding library " + lmi.Name);
        }

        private static IUndoableAction AddLibItemActionInternal(
            int nProj, Guid gdLMO, ILibManItem lmi, String stDesc)
        {
            // Do adds the item and keeps its Id as the action state. Undo removes the item by that
            // Id, so the Id must stay stable between the two.
            return new GenericStateObjAction<ILibManObject3, long>(
                nProj,
                gdLMO,
                lmo =>
                {
                    lmo.Add(lmi);
                    return lmi.Id;
                },
                (lmo, lId) =>
                {
                    lmo.Remove(lId);
                },
                stDesc);
        }

        public static bool ContainsLibByTitleAndCompany(int nProj, Guid gdLibMan, String stLibTitle, String stCompany)
        {
            ILibraryLoader8 ll = (ILibraryLoader8)OH.GetSystemInstance<ILibraryLoader>();

            ILibManObject lmoConfigs = OH.Resolve<ILibManObject>(nProj, gdLibMan);
            // Stops at the first item that resolves to the given title and company. The version is
            // ignored.
            return Fun.Exists(lmoConfigs.GetAllLibraries(false), (ILibManItem lmi) => ResolvesToLibFromCompany(ll, lmi, stLibTitle, stCompany));
        }

        #endregion

        public static Guid CreateLibManObject(int nProj, Guid gdParent)
        {
            ILibManObject obj = ObjHelper.CreateInstance<ILibManObject>(GUID_LIBMANOBJ_OBJ);

            // Returns the Guid assigned to the new object, which is added under gdParent with the
            // name "Library Manager".
            return ObjHelper.AddObj(nProj, "Library Manager", gdParent, obj, true);
        }
    }

}
