/*
 * Helpers that find open projects, library manager objects and the libraries they reference, and
 * that trace the chain of library references from a project to a given library so its namespace
 * path can be built. Most lookups start from a project handle plus an application guid. Library
 * managers at the project root always count, and those under the given application count as well.
 * Library items are matched to projects through the managed library's display name. Other helpers
 * find visualizations through the input assistant and the visualization search service, read
 * version and company from a project's info object, and wrap adding a library item in an undoable
 * action. PoolLibSearcher caches title and company lookups in the pool until the pool's library
 * set changes or the primary project switches.
 */
using PELTELOR.ElreVia.Compiler.Arithprog;
using PELTELOR.ElreVia.Compiler.Sem;
using PELTELOR.ElreVia.Compiler.Syn;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Composer.NoDialogs;
using PELTELOR.ElreVia.Composer.NoDialogs.DebugServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Util;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// Holds a project handle, an application guid and a visualization name, all set once in the
	/// constructor and exposed read-only.
	/// </summary>
	internal class VisuRef
	{
		private int m_nProj;

		private Guid m_gdApp;

		private string m_stVisuName;

		public int ProjectHandle => m_nProj;

		public Guid AppGuid => m_gdApp;

		public string VisualObjectName => m_stVisuName;

		public VisuRef(int nProj, Guid gdApp, string stVisuName)
		{
			m_nProj = nProj;
			m_gdApp = gdApp;
			m_stVisuName = stVisuName;
		}

		/// <summary>
		/// The project handle comes from the declaration's position. The application guid is the
		/// parent of the object that holds the declaration, read from that object's stub.
		/// </summary>
		public static VisuRef FromFBDecl(IDecl dclModuleFB, string stVisuName)
		{
			int projectHandle = dclModuleFB.Pos.ProjectHandle;
			IMetaObjectStub stub = OH.GetStub(projectHandle, dclModuleFB.Pos.ObjectGuid);
			return new VisuRef(projectHandle, stub.ParentObjectGuid, stVisuName);
		}
	}

	public static class LibH
	{
		public const string AC_MODULEBASE = "AC_ModuleBase";

		private static readonly Guid GUID_IA_CAT_AVAILABLE_VISUS_PROJECT = new Guid("{B981DCD0-21EC-4768-9C1A-317F4AD7CD6C}");

		private static readonly Guid GUID_IA_CAT_AVAILABLE_VISUS_LIBS = new Guid("{0CA12F01-4BE6-4D03-92DA-A403EF548192}");

		private static readonly Guid GUID_VISU_SEARCH_ALOGRITHMS = new Guid("{A27D413D-C3A5-4A98-8CD6-CAD2D059DA44}");

		private static readonly Guid GUID_LIBMANOBJ_OBJ = new Guid("{ADB5CB65-8E1D-4a00-B70A-375EA27582F3}");

		public const string COMPANY_3S = "PELTELOR - Smart Software Solutions GmbH";

		/// <summary>
		/// Linear search over all open projects by handle; callers in this class treat a null
		/// result as "no such project".
		/// </summary>
		public static IProject GetProjectFromHandle(int nProj)
		{
			return Fun.Find(delegate(IProject prj)
			{
				return prj.Handle == nProj;
			}, SystemInstances.Engine.Projects.Projects);
		}

		/// <summary>
		/// Throws ArgumentException naming nProjLib when the library handle matches no open
		/// project, then delegates to GetNamespaceFromLibProject.
		/// </summary>
		public static DPath GetNamespaceFromLibHandle(int nProj, Guid gdApp, int nProjLib)
		{
			IProject projectFromHandle = GetProjectFromHandle(nProjLib);
			if (projectFromHandle == null)
			{
				throw new ArgumentException("nProjLib");
			}
			return GetNamespaceFromLibProject(nProj, gdApp, projectFromHandle);
		}

		/// <summary>
		/// Returns DPath.Empty for a project that is not a library, and null when no reference path
		/// from nProj to the library exists. Otherwise it returns the namespaces of the items on
		/// the path, outermost first. Example: nProj references library A (namespace "A"), which
		/// references B (namespace "B"). The stack ends with B on top, enumeration yields "B","A",
		/// and reversing gives the path A.B.
		/// </summary>
		public static DPath GetNamespaceFromLibProject(int nProj, Guid gdApp, IProject pro)
		{
			if (pro == null)
			{
				throw new ArgumentNullException("pro");
			}
			if (pro.Library == false)
			{
				return DPath.Empty;
			}
			IProject findProj = GetProjectFromHandle(nProj);
			if (findProj == null)
			{
				throw new ArgumentException("nProj");
			}
			Stack<ILibManItem> stack = new Stack<ILibManItem>();
			bool flag = GetItemPathFromProjectRec(stack, findProj, gdApp, pro);
			if (flag)
			{
				IEnumerable<string> stNamespaces = Fun.Map((ILibManItem lmi) => lmi.Namespace, stack);
				return new DPath(Fun.Reversed(stNamespaces));
			}
			return null;
		}

		/// <summary>
		/// Depth-first search that fills itemPath with the chain of library manager items leading
		/// to proToLookFor; it returns true with nothing pushed when both projects are the same. On
		/// success the bottom of the stack is the item in proToLookIn. Only the first call uses
		/// gdApp; recursive calls pass Guid.Empty, so inside referenced libraries only root library
		/// managers are searched.
		/// </summary>
		public static bool GetItemPathFromProjectRec(Stack<ILibManItem> itemPath, IProject proToLookIn, Guid gdApp, IProject proToLookFor)
		{
			if (proToLookIn.Handle == proToLookFor.Handle)
			{
				return true;
			}
			// A direct reference is looked for in all managers first, so it wins over a longer
			// path through another library.
			IEnumerable<ILibManObject> libMans = GetLibMans(proToLookIn.Handle, gdApp);
			foreach (ILibManObject libMan in libMans)
			{
				foreach (ILibManItem libItem in libMan.GetAllLibraries(bRecursive: false))
				{
					if (GenH.StrEqCI(GetProjectIdFromLibManItem(libItem), proToLookFor.Id))
					{
						itemPath.Push(libItem);
						return true;
					}
				}
			}
			// Second pass recurses into each referenced library project. The Contains check skips
			// items already on the current path, which stops reference cycles. Pop restores the
			// path when a branch fails.
			foreach (ILibManObject libMan in libMans)
			{
				foreach (ILibManItem libItem in libMan.GetAllLibraries(bRecursive: false))
				{
					IProject projectFromLibManItem = GetProjectFromLibManItem(libItem);
					if (projectFromLibManItem != null && itemPath.Contains(libItem) == false)
					{
						itemPath.Push(libItem);
						bool bFound = GetItemPathFromProjectRec(itemPath, projectFromLibManItem, Guid.Empty, proToLookFor);
						if (bFound)
						{
							return true;
						}
						itemPath.Pop();
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Keeps library managers that sit at the project root or directly under gdApp; with
		/// Guid.Empty only root managers pass.
		/// </summary>
		private static IEnumerable<ILibManObject> GetLibMans(int nProj, Guid gdApp)
		{
			return Fun.Map(OH.Resolve<ILibManObject>, Fun.Filter((IMetaObjectStub mos) => mos.ParentObjectGuid == Guid.Empty || mos.ParentObjectGuid == gdApp, OH.EnumAllTS<ILibManObject>(nProj)));
		}

		/// <summary>
		/// Returns the guid of a librariy manager in an application or <c>Guid.Empty</c> if there
		/// is none.
		/// </summary>
		public static Guid GetAppLibManGuid(int nProj, Guid gdApp)
		{
			// Only the first library manager child of the application is reported.
			List<IMetaObjectStub> list = ListH.Create(OH.EnumChildrenTS<ILibManObject>(nProj, gdApp));
			if (list.Count != 0)
			{
				return list[0].ObjectGuid;
			}
			return Guid.Empty;
		}

		public static ILibManObject GetPoolLibMan(int nProj)
		{
			// The pool library manager is taken to be the first root library manager of the
			// project; null when there is none.
			List<IMetaObjectStub> list = ListH.Create(OH.EnumRoots<ILibManObject>(nProj));
			if (list.Count != 0)
			{
				return OH.Resolve<ILibManObject>(list[0]);
			}
			return null;
		}

		/// <summary>
		/// Returns null unless the item's project id names an open project flagged as a library.
		/// </summary>
		public static IProject GetProjectFromLibManItem(ILibManItem lmi)
		{
			IProject projectById = GetProjectById(GetProjectIdFromLibManItem(lmi));
			if (projectById == null || projectById.Library == false)
			{
				return null;
			}
			return projectById;
		}

		/// <summary>
		/// A placeholder's effective resolution takes precedence over a managed item's library. Any
		/// exception thrown while reading these properties is swallowed and the item is treated as
		/// unresolved.
		/// </summary>
		public static IManagedLibrary GetManagedLibFromLibManItem(ILibManItem lmi)
		{
			try
			{
				if (lmi is IPlaceholderLibManItem item && item.EffectiveResolution != null)
				{
					return item.EffectiveResolution;
				}
				if (lmi is IManagedLibManItem managedLibManItem && managedLibManItem.ManagedLibrary != null)
				{
					return managedLibManItem.ManagedLibrary;
				}
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// Falls back to the item's own name when the item resolves to no managed library.
		/// </summary>
		private static string GetProjectIdFromLibManItem(ILibManItem lmi)
		{
			IManagedLibrary managedLibFromLibManItem = GetManagedLibFromLibManItem(lmi);
			if (managedLibFromLibManItem != null)
			{
				return managedLibFromLibManItem.DisplayName;
			}
			return lmi.Name;
		}

		/// <summary>
		/// An empty id maps to the primary project; other ids are matched case-insensitively
		/// against project ids.
		/// </summary>
		public static IProject GetProjectById(string stId)
		{
			IProjects projects = SystemInstances.Engine.Projects;
			if (stId == "")
			{
				return projects.PrimaryProject;
			}
			return Fun.Find((IProject pro) => GenH.StrEqCI(stId, pro.Id), projects.Projects);
		}

		/// <summary>
		/// Returns the library handle for a given library name or -1 if no such library exists.
		/// Uses document display names instead of project ids.
		/// </summary>
		public static int GetLibraryHandle(int nProj, Guid gdApp, string stLibTitle)
		{
			// Matches the managed library's title case-insensitively but finds the project through
			// its display name. A matching item whose project is not open is skipped and the
			// search goes on.
			IManagedLibrary managedLibrary;
			IEnumerable<ILibManObject> libMans = GetLibMans(nProj, gdApp);
			foreach (ILibManObject item in libMans)
			{
				foreach (ILibManItem allLibrary in item.GetAllLibraries(bRecursive: false))
				{
					managedLibrary = GetManagedLibFromLibManItem(allLibrary);
					if (managedLibrary != null && GenH.StrEqCI(managedLibrary.Title, stLibTitle))
					{
						IProject projectById = GetProjectById(managedLibrary.DisplayName);
						if (projectById != null)
						{
							return projectById.Handle;
						}
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Returns all available visualitions in a given application
		/// </summary>
		public static IEnumerable<IMetaObjectStub> GetAvailableVisualizations(int nProj, Guid gdApp)
		{
			// One category supplies visualizations of the project, the other those of libraries;
			// their items are joined below.
			IInputAssistantCategory iInputAssistantCategory = ObjHelper.CreateInstance<IInputAssistantCategory>(GUID_IA_CAT_AVAILABLE_VISUS_PROJECT);
			IInputAssistantCategory catLibs = ObjHelper.CreateInstance<IInputAssistantCategory>(GUID_IA_CAT_AVAILABLE_VISUS_LIBS);
			// gdObj becomes the first child of the application, or stays Guid.Empty when no
			// application is given or it has no children; it is the context passed to both
			// GetItems calls.
			Guid gdObj = Guid.Empty;
			if (gdApp != Guid.Empty)
			{
				IMetaObjectStub stub = OH.GetStub(nProj, gdApp);
				foreach (IMetaObjectStub item in OH.EnumChildren(stub))
				{
					gdObj = item.ObjectGuid;
					break;
				}
			}
			IInputAssistantItem[] itemsP = iInputAssistantCategory.GetItems(cacheOnly: false, nProj, gdObj);
			IInputAssistantItem[] itemsL = catLibs.GetItems(cacheOnly: false, nProj, gdObj);
			foreach (IInputAssistantItem visuItem in Fun.Join(itemsP, itemsL))
			{
				// Each item's qualified name is resolved back to a stub; names that do not resolve
				// are dropped. As an iterator, this work runs only when the result is enumerated.
				if (FindVisuByQualifiedName(nProj, gdApp, visuItem.QualifiedName) is IMetaObjectStub mos)
				{
					yield return mos;
				}
			}
		}

		public static string GetQualifiedVisuName(int nProj, Guid gdApp, IMetaObjectStub mos)
		{
			// A new search service instance is created on each call.
			IVisualObjectSearchAlgorithms2 iVisualObjectSearchAlgorithms = SearchHelper();
			return iVisualObjectSearchAlgorithms.GetVisualizationPathWithContext(mos.ProjectHandle, mos.ObjectGuid, nProj, gdApp);
		}

		public static IMetaObjectStub FindVisuByQualifiedName(int nProj, Guid gdApp, string stQualName)
		{
			IVisualObjectSearchAlgorithms2 iVisualObjectSearchAlgorithms = SearchHelper();
			int nProjFound = 0;
			Guid gdVisuFound = Guid.Empty;
			// On success the service writes the found project handle and visualization guid
			// through the ref parameters.
			if (iVisualObjectSearchAlgorithms.FindVisualization(stQualName, nProj, gdApp, ref nProjFound, ref gdVisuFound))
			{
				return OH.GetStub(nProjFound, gdVisuFound);
			}
			return null;
		}

		private static IVisualObjectSearchAlgorithms2 SearchHelper()
		{
			return ObjHelper.CreateInstance<IVisualObjectSearchAlgorithms2>(GUID_VISU_SEARCH_ALOGRITHMS);
		}

		/// <summary>
		/// Null when the project has no info object or no "Version" entry; the stored value is cast
		/// to IVersion.
		/// </summary>
		public static System.Version GetLibVersion(IProject prj)
		{
			IProjectInfoObject projectInfo = GetProjectInfo(prj);
			if (projectInfo == null || !projectInfo.ContainsValue("Version"))
			{
				return null;
			}
			return ((IVersion)projectInfo.GetValue("Version")).ToVersion();
		}

		/// <summary>
		/// Distinguishes a missing "Company" entry, which gives null, from an entry whose value is
		/// null, which gives a localized error text instead.
		/// </summary>
		public static string GetLibCompany(IProject prj)
		{
			IProjectInfoObject projectInfo = GetProjectInfo(prj);
			if (projectInfo == null || !projectInfo.ContainsValue("Company"))
			{
				return null;
			}
			object value = projectInfo.GetValue("Company");
			if (value == null)
			{
				return Strings.Dlg_Module_Err_CompanyNameNull;
			}
			return value.ToString();
		}

		/// <summary>
		/// Uses the first root project info object of the project.
		/// </summary>
		private static IProjectInfoObject GetProjectInfo(IProject prj)
		{
			IEnumerable<IMetaObjectStub> enumerable = OH.EnumRoots<IProjectInfoObject>(prj.Handle);
			if (Fun.IsEmpty(enumerable) == false)
			{
				return OH.Resolve<IProjectInfoObject>(Fun.First(enumerable));
			}
			return null;
		}

		/// <summary>
		/// Searches for a library by it's namespace in the pool logical view. Returns the project handle
		/// of the found library.
		/// Namespaces are unique in the pool logical view because placeholders cannot be searched.
		/// </summary>
		public static int FindLibByNamespace(int nProj, string stNamespace, out ILibManItem foundLib)
		{
			// Throws ArgumentException for a null or non-IEC-identifier namespace and for an
			// unknown project handle. Only direct items of the pool manager are checked. The first
			// case-insensitive namespace match decides. If that item does not resolve to an open
			// library project, the result is -1 and the search does not go on.
			if (stNamespace == null || !CompileInfo.IsIECIdent(stNamespace))
			{
				throw new ArgumentException("Invalid namespace");
			}
			if (GetProjectFromHandle(nProj) == null)
			{
				throw new ArgumentException("Invalid project handle");
			}
			ILibManObject poolLibMan = GetPoolLibMan(nProj);
			if (poolLibMan == null)
			{
				foundLib = null;
				return -1;
			}
			foreach (ILibManItem allLibrary in poolLibMan.GetAllLibraries(bRecursive: false))
			{
				if (GenH.StrEqCI(stNamespace, allLibrary.Namespace))
				{
					IProject projectFromLibManItem = GetProjectFromLibManItem(allLibrary);
					if (projectFromLibManItem == null)
					{
						foundLib = null;
						return -1;
					}
					foundLib = allLibrary;
					return projectFromLibManItem.Handle;
				}
			}
			foundLib = null;
			return -1;
		}

		/// <summary>
		/// Overload of FindLibByNamespace with foundLib out parameter omitted.
		/// </summary>
		public static int FindLibByNamespace(int nProj, string stNamespace)
		{
			ILibManItem foundLib;
			return FindLibByNamespace(nProj, stNamespace, out foundLib);
		}

		/// <summary>
		/// Searches the pool logical view of the primary project for a library with the given title
		/// that comes from the desired company. Returns its project handle or -1.
		/// </summary>
		public static int FindPoolLibByTitleAndCompany(string stTitle, string stCompany)
		{
			// The search always runs in the primary project; -1 when there is none.
			IProject project = Common.PrimaryProject();
			if (project == null)
			{
				return -1;
			}
			ILibManObject poolLibMan = GetPoolLibMan(project.Handle);
			if (poolLibMan == null)
			{
				return -1;
			}
			ILibraryLoader8 ll = (ILibraryLoader8)OH.GetSystemInstance<ILibraryLoader>();
			// Unlike the namespace search this one is recursive. The first item that resolves to
			// the title and company decides, giving -1 if its project is not open.
			foreach (ILibManItem allLibrary in poolLibMan.GetAllLibraries(bRecursive: true))
			{
				if (ResolvesToLibFromCompany(ll, allLibrary, stTitle, stCompany))
				{
					IProject projectFromLibManItem = GetProjectFromLibManItem(allLibrary);
					return (projectFromLibManItem != null) ? projectFromLibManItem.Handle : (-1);
				}
			}
			return -1;
		}

		private static bool ResolvesToLibFromCompany(ILibraryLoader8 ll, ILibManItem lmi, string stLibTitle, string stCompanyName)
		{
			IManagedLibrary managedLibFromLibManItem = GetManagedLibFromLibManItem(lmi);
			// The display name is parsed into name, version (discarded) and company; title and
			// company are both compared case-insensitively.
			if (managedLibFromLibManItem != null && ((ILibraryLoader3)ll).ParseDisplayName(managedLibFromLibManItem.DisplayName, out var stName, out var _, out var stCompany) && GenH.StrEqCI(stLibTitle, stName))
			{
				return GenH.StrEqCI(stCompanyName, stCompany);
			}
			return false;
		}

		/// <summary>
		/// Example: ("AC_ModuleBase", "1.0", "X") gives "AC_ModuleBase, 1.0 (X)".
		/// </summary>
		public static string GetResolutionString(string stTitle, string stVersion, string stCompany)
		{
			return string.Format("{0}, {1} ({2})", stTitle, stVersion, stCompany);
		}

		/// <summary>
		/// Goes through the compile info's lookup with the same values as AC_MODULEBASE and
		/// COMPANY_3S; -1 means not found.
		/// </summary>
		public static int GetModuleBaseLibHandle(ICompileInfo ci)
		{
			return ci.FindPoolLibByTitleAndCompany("AC_ModuleBase", "PELTELOR - Smart Software Solutions GmbH");
		}

		public static int GetPersistenceLibHandle(ICompileInfo ci)
		{
			return ci.FindPoolLibByTitleAndCompany("AC_Persistence", "PELTELOR - Smart Software Solutions GmbH");
		}

		/// <summary>
		/// Returns all library items in the pool logical view.
		/// </summary>
		public static IList<ILibManItem> GetAllPoolLibs(int nProj)
		{
			// An empty collection stands in for a missing pool manager.
			ILibManObject poolLibMan = GetPoolLibMan(nProj);
			if (poolLibMan == null)
			{
				return Fun.Tuple<ILibManItem>();
			}
			return poolLibMan.GetAllLibraries(bRecursive: true);
		}

		/// <summary>
		/// Returns all libraries from the pool logical view that's reachable by following
		/// the library references. This list can then be used to synchronize the libraries
		/// in the application.
		/// </summary>
		public static ICollection<ILibManItem> GetAllModuleLibItems(int nProj, ICompileInfo ci, IModuleRepository mrep)
		{
			// Used as a set of project handles: the project declaring each module, plus the module
			// base library when it is found.
			IDictionary<int, bool> dictionary = new Dictionary<int, bool>();
			foreach (IModule allModule in mrep.AllModules)
			{
				dictionary[allModule.Declaration.DeclSyn.Pos.ProjectHandle] = true;
			}
			int moduleBaseLibHandle = GetModuleBaseLibHandle(ci);
			if (moduleBaseLibHandle != -1)
			{
				dictionary[moduleBaseLibHandle] = true;
			}
			IDictionary<ILibManItem, bool> dictionary2 = new Dictionary<ILibManItem, bool>();
			IProject f = GetProjectFromHandle(nProj);
			foreach (int key in dictionary.Keys)
			{
				IProject projectFromHandle = GetProjectFromHandle(key);
				// Primary projects need no reference path and are skipped.
				if (!projectFromHandle.Primary)
				{
					Stack<ILibManItem> stack = new Stack<ILibManItem>();
					// The search starts at nProj's root library managers. A non-empty stack
					// excludes the case where the module project is nProj itself. Fun.Last takes
					// the stack's bottom element, the item directly in nProj, so each module
					// library maps to the top-level pool item that leads to it. The dictionary
					// collapses duplicates.
					bool flag = GetItemPathFromProjectRec(stack, f, Guid.Empty, projectFromHandle);
					if (flag && stack.Count != 0)
					{
						dictionary2[Fun.Last(stack)] = true;
					}
				}
			}
			return dictionary2.Keys;
		}

		public static IUndoableAction AddPlaceholderLibAction(int nProj, Guid gdLMO, string stPlaceholderName, string stDefaultResolution)
		{
			ILibManObject3 iLibManObject = OH.Resolve<ILibManObject3>(nProj, gdLMO);
			// Creates a placeholder item with the given default resolution, then wraps adding it
			// in an undoable action.
			ILibManItem lmi = iLibManObject.CreatePlaceholderLibManItem(stPlaceholderName, stDefaultResolution, -1L);
			return AddLibItemActionInternal(nProj, gdLMO, lmi, "Adding placeholder library " + stPlaceholderName);
		}

		public static IUndoableAction AddLibItemAction(int nProj, Guid gdLMO, ILibManItem lmi)
		{
			return AddLibItemActionInternal(nProj, gdLMO, lmi, "Adding library " + lmi.Name);
		}

		/// <summary>
		/// The do step adds the item and returns its id; the undo step removes the item by that id.
		/// stDesc is the action's description.
		/// </summary>
		private static IUndoableAction AddLibItemActionInternal(int nProj, Guid gdLMO, ILibManItem lmi, string stDesc)
		{
			return new GenericStateObjAction<ILibManObject3, long>(nProj, gdLMO, delegate(ILibManObject3 lmo)
			{
				lmo.Add(lmi);
				return lmi.Id;
			}, delegate(ILibManObject3 lmo, long lId)
			{
				lmo.Remove(lId);
			}, stDesc);
		}

		/// <summary>
		/// Check if a library with the right title and from the right company is included
		/// in the library manager.
		/// The input parameter <c>gdLibMan</c> denotes the GUID of the library manager.
		/// </summary>
		public static bool ContainsLibByTitleAndCompany(int nProj, Guid gdLibMan, string stLibTitle, string stCompany)
		{
			// Only direct items of the given manager are checked, using the same title and company
			// test as the pool search.
			ILibraryLoader8 ll = (ILibraryLoader8)OH.GetSystemInstance<ILibraryLoader>();
			ILibManObject lmo = OH.Resolve<ILibManObject>(nProj, gdLibMan);
			return Fun.Exists(lmo.GetAllLibraries(bRecursive: false), (ILibManItem lmi) => ResolvesToLibFromCompany(ll, lmi, stLibTitle, stCompany));
		}

		public static Guid CreateLibManObject(int nProj, Guid gdParent)
		{
			// Creates a new library manager and adds it under gdParent named "Library Manager";
			// returns the guid that AddObj gives back.
			ILibManObject t = ObjHelper.CreateInstance<ILibManObject>(GUID_LIBMANOBJ_OBJ);
			return ObjHelper.AddObj(nProj, "Library Manager", gdParent, t, bDefName: true);
		}
	}

	/// <summary>
	/// Utility class for finding libraries by their title and company. This class caches the
	/// search results and invalidates its cache as soon as the library set of the pool logical
	/// view changes or the primary project is switched.
	/// This is a speed-up because searching for placeholders may be slow.
	/// </summary>
	internal class PoolLibSearcher
	{
		/// <summary>
		/// (stTitle, stCompany) -> nLibHandle
		/// </summary>
		private Dictionary<Pair<string, string>, int> m_cache;

		public PoolLibSearcher()
		{
			// Keys are title and company pairs compared with StrPairEqCmp.
			m_cache = new Dictionary<Pair<string, string>, int>(StrPairEqCmp.Instance);
			ILibraryLoader10 obj = (ILibraryLoader10)OH.GetSystemInstance<ILibraryLoader>();
			// Cache invalidation relies on these two event subscriptions, made once here.
			obj.LibrarySetChanged += OnLibrarySetChanged;
			SystemInstances.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
		}

		public int FindByTitleAndCompany(string stTitle, string stCompany)
		{
			// Every result is cached on first lookup, a -1 "not found" included, so it persists
			// until one of the events clears the cache.
			if (!m_cache.TryGetValue(Fun.Pair(stTitle, stCompany), out var value))
			{
				value = LibH.FindPoolLibByTitleAndCompany(stTitle, stCompany);
				m_cache.Add(Fun.Pair(stTitle, stCompany), value);
			}
			return value;
		}

		private void OnLibrarySetChanged(object sender, LibrarySetChangedEventArgs e)
		{
			// Only library set changes with an empty application guid clear the cache; changes
			// reported for an application leave it intact.
			if (e.AppObjectGuid == Guid.Empty)
			{
				m_cache.Clear();
			}
		}

		/// <summary>
		/// Any primary project switch clears the cache, since lookups always run against the
		/// primary project.
		/// </summary>
		public void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			m_cache.Clear();
		}
	}
}
