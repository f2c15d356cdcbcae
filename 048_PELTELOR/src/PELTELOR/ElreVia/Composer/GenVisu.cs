/*
 * Generates and maintains a tabbed, per-client visualization for a tree of module instances. Check
 * validates the settings, the toplevel template and each instance's page and embedded visus. Do
 * works through each application group in turn: it creates or reuses one page visu per instance
 * that has a page visu, and copies or updates the "Toplevel" visu from a template that holds a tab
 * bar and a switching frame. It also generates a function block with GetAncestor and
 * OnFrameIndexChanged, per-client instance and pointer arrays in a GVL, and a cyclic task that
 * calls them, then embeds module frames into the pages and deletes pages that are gone. Metadata
 * from the previous run steers the reuse of visus, tabs and frames, and the new metadata goes back
 * through storedData. Most edits go through DoAndRecord, which applies an undoable action at once
 * and registers it with the undo manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Text;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.Composer {
	// Es gibt drei Arten von globalen Variablen bzw. Bausteinen:
	//
	// * Ein globales Array von Instanzen des generierten FBs, eine Instanz je Client (g_aACVisu).
	//
	// * Der generierte FB erbt von AC_Visu_Base und implementiert die Methoden (AC_Visu_FB).
	//
	// * Es gibt ein globales Array von POINTERn auf die Instanzen (g_aACVisuPtr).
	//   Um einheitlich einen Parameter an die Seitenvisus zu übergeben,
	//   wird zusätzlich noch ein globaler POINTER auf g_aACVisuPtr angelegt (g_paACVisuPtr).
	
	internal class GenVisu : IGenerator {
#pragma warning disable 169, 414
#region Constants
		/// <summary>
		/// Gap in pixels added between rows when UpdateEmbeddedFrames places embedded frames that
		/// have no placeholder in its flow layout.
		/// </summary>
		private const int DIST = 10;
		/// <summary>
		/// Type identifiers passed to ObjHelper.CreateInstance: the manager object and its factory
		/// are used by CreateVisualManagerAction, the instantiation helper by
		/// SetVisualManagerSettings.
		/// </summary>
		public static readonly Guid GUID_VISUAL_MANAGER_OBJECT = new Guid("{4d3fdb8f-ab50-4c35-9d3a-d4bb9bb9a628}");
		public static readonly Guid GUID_VISUAL_MANAGER_OBJECT_FACTORY = new Guid("{03E744DB-FA4E-4651-A932-0696D74D306E}");
		public static readonly Guid GUID_VISUALIZATION_INSTANTIATION = new Guid("{7AE54BE6-CD78-4286-9CBD-383353F06682}");
		/// <summary>
		/// Title and company under which AddVisuGlobalClientManagerLib looks up the library and
		/// adds it as a placeholder.
		/// </summary>
		private const string LIB_VISU_GLOBALCLIENTMANAGER = "VisuGlobalClientManager";
		private const string COMPANY_VISU_GLOBALCLIENTMANAGER = "System";
		private static readonly Guid GUID_VISUAL_SOURCE_POSITION = new Guid("{9396B9A4-7FBE-41C6-A8AA-ACA7F0FDC04F}");
		/// <summary>
		/// Name of the generated structure visu. CreateOrUpdateToplevelVisu finds the existing
		/// toplevel by this name, and the visual manager's start visu is set to it.
		/// </summary>
		public static readonly String TOPLEVEL_VISU_NAME = "Toplevel";
		/// <summary>
		/// Names of the two template elements whose positions define the direction, spacing and
		/// start of the generated tab bar.
		/// </summary>
		public static readonly String TOPLEVEL_TAB_1_NAME = "Tab_Template_1";
		public static readonly String TOPLEVEL_TAB_2_NAME = "Tab_Template_2";
		/// <summary>
		/// Index expression written into generated ST: InstantiateVisuFB returns
		/// g_aACVisuPtr[CURRENTCLIENTID]^, so toplevel elements address the FB instance of the
		/// client that shows them.
		/// </summary>
		private const string CUR_VISU_IDX = "CURRENTCLIENTID";
		/// <summary>
		/// Extra pixels EnlargeTabspace* adds on top of the missing space when the tabs lie above
		/// or to the left of the frame; the below and right cases do not add it.
		/// </summary>
		private const int MIN_BORDER = 6;
#endregion
#pragma warning restore 169, 414
		
		#region Check
		
		/// <summary>
		/// Validation entry point. Settings of another type raise ArgumentException before the try,
		/// so that exception reaches the caller. A GeneratorException is logged at its own position
		/// and any other exception at a project-level position; both turn into false instead of
		/// propagating.
		/// </summary>
		public bool Check(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel, IGenericObject storedData) {
			// Schnittstelle überprüfen
			if (args.Settings != null && !(args.Settings is GenVisuSettings))
				throw new ArgumentException("Incompatible generator settings");
			
			try {
				return CheckInternal(args, toplevel, storedData);
			} catch (GeneratorException ex) {
				args.Logger.Log(ELogSeverity.Error, ex.Position, ex.Message);
				return false ;
			} catch (Exception ex) {
				args.Logger.Log(ELogSeverity.Error, new LoggerPosObject(args.ProjectHandle, Guid.Empty, -1L, 0), ex.Message);
				return false ;
			}
		}
		
		/// <summary>
		/// Runs every check and logs all findings instead of stopping at the first. Each "xok =
		/// Check(...) &amp;&amp; xok" puts the call on the left so it is evaluated even after an
		/// earlier failure. Per application group, the template is checked once, then every
		/// instance in that group's trees and in the pool trees.
		/// </summary>
		private static bool CheckInternal(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel, IGenericObject storedData) {
			bool xok = true;
			
			{
				// A missing profile manager or active profile is reported but does not stop the
				// remaining checks.
				IVisualizationProfileManager pm = (IVisualizationProfileManager) ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(IVisualizationProfileManager).FullName);
				if (pm == null || pm.ActiveProfile == null) {
					Error(args.Logger, null, Strings.Gen_Visu_NoVisualizationProfileSet);
					xok = false;
				}
			}
			
			GenVisuSettings settings = (GenVisuSettings) args.Settings;
			IModuleVisuChecker visuChecker = new VisuChecker();
			
			args.ProgressCB.NextTask(Strings.Gen_Visu_Check_Task, -1, "");
			
			// Instances reachable from the toplevel without passing an ancestor that has a page
			// visu; CheckVisuSettings rejects untargeted embedded visus on these, because they
			// would have no host page.
			Dictionary<Guid, bool> hasNoPageAncestor = ComputeMissingPageAncestors(args, toplevel);
			
			IVisualElemCreatorFactory elf = VisuH.ElemFactory();
			
			IList<IList<IModuleInstance>> pools;
			IList<IModuleInstance> liPool;
			// pools holds one list per application; liPool is the pool toplevel list, or empty,
			// and is appended to every application's list below.
			PartitionInstances(args, toplevel, out pools, out liPool);
			
			foreach(IList<IModuleInstance> tls in pools) {
				IModuleInstance miTl = Fun.First<IModuleInstance>(tls);
				IModule mdTl = args.Repository.Find(miTl.ModulePath);
				// The pool group is no application of its own; its instances are checked together
				// with each real application instead.
				if (GenH.IsInPoolTL(mdTl, miTl)) continue;
				
				string stAppPath = GenH.GetHomeLocationTL(mdTl, miTl);
				Guid gdApp = GenH.FindAppByPath(args.ProjectHandle, stAppPath);
				// Without the application every later check of this group is meaningless, so the
				// group is reported and skipped.
				if (gdApp == Guid.Empty) {
					Error(args.Logger, miTl, string.Format(Strings.Gen_Visu_AppNotFound_1, stAppPath));
					xok = false;
					continue;
				}
				
				// Checks for settings of Toplevel-Visu
				args.ProgressCB.TaskProgress(Strings.Gen_Visu_Check_TaskPToplevel);
				// Run once per application group, because the template is looked up relative to
				// that application's AC_ModuleBase library.
				xok = CheckToplevelTemplate(args, elf, settings, gdApp) && xok;
				
				// Checks fuer jedes Modul: Visu-Settings und Embedded-Visus
				int pageToplevelVisus = 0;
				// Walks this application's toplevel instances together with the pool toplevel
				// instances, so pool instances are checked once per application.
				foreach(IModuleInstance miAppTl in Fun.Join<IModuleInstance>(tls, liPool)) {
					IModule mdAppTl = args.Repository.Find(miAppTl.ModulePath);
					foreach(IModuleInstance mi in GenH.SubTree(miAppTl)) {
						args.ProgressCB.TaskProgress(mi.InstanceName);
						IModule md = args.Repository.Find(mi.ModulePath);
						// Counts instances that have a page visu marked for a toplevel tab; with
						// none, the generated toplevel would have no tab to select any page, which
						// is reported below.
						if (GenH.VisuToplevelTab(md, mi) && GenH.GetPageVisu(md, mi) != "")
							++pageToplevelVisus;
						// Evaluated for every instance of the subtree, including ones without page
						// visu, since embedded visus can be declared anywhere.
						xok = CheckVisuSettings(args, md, mi, hasNoPageAncestor, visuChecker, toplevel) && xok;
					}
				}
				if (pageToplevelVisus == 0) {
					Error(args.Logger, null, Strings.Gen_Visu_Check_NoToplevelTab);
					xok = false;
				}
			}
			return xok;
		}
		
		/// <summary>
		/// Resolves the template the same way Do does and tells apart a missing default template
		/// (empty setting) from a named one that was not found. A found template must declare no
		/// inputs or outputs and must contain the elements and geometry checked below.
		/// </summary>
		private static bool CheckToplevelTemplate(IGeneratorArgs args, IVisualElemCreatorFactory elf, GenVisuSettings settings, Guid gdApp) {
			bool xok = true;
			IVisualObject voTemplate = FindToplevelTemplate(args, settings, gdApp);
			if (voTemplate == null && settings.ToplevelTemplate == "") {
				Error(args.Logger, null, Strings.Gen_Visu_Check_DefaultTemplMissing);
				xok = false;
			} else if (voTemplate == null) {
				Error(args.Logger, null, string.Format(Strings.Gen_Visu_Check_TemplNotFound_1, settings.ToplevelTemplate));
				xok = false;
			} else {
				// A template with an interface is rejected, since it is copied as the toplevel and
				// referenced without parameters.
				if (VisuH.HasInputsOrOutputs(voTemplate)) {
					ErrorVisu(args.Logger, voTemplate, Strings.Gen_Visu_Check_TemplHasInterface);
					xok = false;
				}
				// Required: both tab templates and Frame. Up, Back, Forward, Address and Status
				// are optional, but when present they must pass the same area and type tests.
				xok = CheckToplevelElem(args, elf, voTemplate, TOPLEVEL_TAB_1_NAME, true, VisuH.CheckTabType()) && xok;
				xok = CheckToplevelElem(args, elf, voTemplate, TOPLEVEL_TAB_2_NAME, true, VisuH.CheckTabType()) && xok;
				xok = CheckToplevelElem(args, elf, voTemplate, "Frame", true, VisuH.CheckFrameType()) && xok;
				xok = CheckToplevelElem(args, elf, voTemplate, "Up", false, VisuH.CheckNaviButtonType()) && xok;
				xok = CheckToplevelElem(args, elf, voTemplate, "Back", false, VisuH.CheckNaviButtonType()) && xok;
				xok = CheckToplevelElem(args, elf, voTemplate, "Forward", false, VisuH.CheckNaviButtonType()) && xok;
				xok = CheckToplevelElem(args, elf, voTemplate, "Address", false, VisuH.CheckTextFieldType()) && xok;
				xok = CheckToplevelElem(args, elf, voTemplate, "Status", false, VisuH.CheckTextFieldType()) && xok;
				xok = CheckToplevelGeometry(args, elf, voTemplate) && xok;
			}
			return xok;
		}
		
		/// <summary>
		/// Runs only when both tab templates and the frame exist; missing ones were already
		/// reported by CheckToplevelElem. Tab_Template_2 must come after Tab_Template_1, neither
		/// tab may touch or overlap the frame, and the direction chosen by AlignTabsHorizontally
		/// must match the side of the frame the tabs are on.
		/// </summary>
		private static bool CheckToplevelGeometry(IGeneratorArgs args, IVisualElemCreatorFactory elf, IVisualObject voTemplate) {
			bool xok = true;
			{
				IVisualElem veTabTemplate1 = VisuH.FindElemByName(voTemplate, TOPLEVEL_TAB_1_NAME);
				IVisualElem veTabTemplate2 = VisuH.FindElemByName(voTemplate, TOPLEVEL_TAB_2_NAME);
				IVisualElem veFrame = VisuH.FindElemByName(voTemplate, "Frame");
				if (veTabTemplate1 != null && veTabTemplate2 != null && veFrame != null) {
					Rectangle reT1 = VisuH.Rectangle(veTabTemplate1);
					Rectangle reT2 = VisuH.Rectangle(veTabTemplate2);
					Rectangle reF = VisuH.Rectangle(veFrame);
					
					// Layout derives the gap between tabs from the second template's offset to the
					// first (reT2.Left - reT1.Right or reT2.Top - reT1.Bottom), so the second
					// template must lie to the right of or below the first and not at the same
					// point.
					if (reT1.Location==reT2.Location) {
						ErrorVisu(args.Logger, voTemplate, veTabTemplate1, Strings.Gen_Visu_Check_TabTemplatesColo);
						xok = false;
					} else if (reT2.Left<reT1.Left || reT2.Top<reT1.Top) {
						ErrorVisu(args.Logger, voTemplate, veTabTemplate1, Strings.Gen_Visu_Check_TabTemplatesLoc);
						xok = false;
					}
				
					// See Overlaps: a tab that merely touches the frame already counts as
					// overlapping.
					bool ovr1 = Overlaps(reT1, reF);
					bool ovr2 = Overlaps(reT2, reF);
					if (ovr1 || ovr2) {
						// When both tabs overlap, only the first one is named in the message.
						IVisualElem ve = ovr1 ? veTabTemplate1 : veTabTemplate2;
						ErrorVisu(args.Logger, voTemplate, ve, Strings.Gen_Visu_Check_TabOvrFrm);
						xok = false;
					}
					
					// Horizontal tabs must lie wholly above or below the frame, vertical ones
					// wholly to its left or right. Example: T1 (10,10,50,20) and T2 (70,10,50,20)
					// are horizontal (dx 60 >= dy 0); a frame with Top 40 passes IsAbove, since
					// T1.Bottom 30 <= 40.
					if (AlignTabsHorizontally(reT1, reT2) && !IsAbove(reT1, reF) && !IsBelow(reT1, reF)) {
						ErrorVisu(args.Logger, voTemplate, veTabTemplate1, Strings.Gen_Visu_Check_TabHGeo);
						xok = false;
					} else if (AlignTabsVertically(reT1, reT2) && !IsToTheLeftOf(reT1, reF) && !IsToTheRightOf(reT1, reF)) {
						ErrorVisu(args.Logger, voTemplate, veTabTemplate1, Strings.Gen_Visu_Check_TabVGeo);
						xok = false;
					}					
				}
			}
			return xok;
		}
		
		/// <summary>
		/// Intersection test on both axes with inclusive bounds, so rectangles that only share an
		/// edge count as overlapping. Example: a tab (0,0,50,20) has Bottom 20; a frame with Top 20
		/// gives 20 &lt;= 20 on the y axis, so a tab bar flush against the frame is rejected.
		/// </summary>
		private static bool Overlaps(Rectangle reT1, Rectangle reF) {
			return
				Overlaps2D(reT1.Left, reT1.Right, reF.Left, reF.Right) &&
				Overlaps2D(reT1.Top, reT1.Bottom, reF.Top, reF.Bottom);
		}

		/// <summary>
		/// True when the closed intervals [a1,a2] and [b1,b2] intersect.
		/// </summary>
		private static bool Overlaps2D(int a1, int a2, int b1, int b2) {
			return b1<=a2 && a1<=b2;
		}

		/// <summary>
		/// These four side tests compare inclusively, so a tab whose edge coincides with the
		/// frame's edge counts as lying on that side; together with Overlaps this demands at least
		/// one pixel of gap.
		/// </summary>
		private static bool IsToTheRightOf(Rectangle reT1, Rectangle reF) {
			return reT1.Left>=reF.Right;
		}
		
		private static bool IsToTheLeftOf(Rectangle reT1, Rectangle reF) {
			return reT1.Right<=reF.Left;
		}
		
		private static bool IsBelow(Rectangle reT1, Rectangle reF) {
			return reT1.Top>=reF.Bottom;
		}
		
		private static bool IsAbove(Rectangle reT1, Rectangle reF) {
			return reT1.Bottom<=reF.Top;
		}
		
		/// <summary>
		/// Element overload, used by CreateToplevelTabs on the tab templates of the freshly copied
		/// toplevel.
		/// </summary>
		private static bool AlignTabsHorizontally(IVisualElem veT1, IVisualElem veT2) {
			return AlignTabsHorizontally(VisuH.Rectangle(veT1), VisuH.Rectangle(veT2));
		}
		
		/// <summary>
		/// Picks the tab direction from the second template's offset: horizontal when the x offset
		/// is at least the y offset. Example: T1 at (10,10) and T2 at (10,40) give dx 0 &lt; dy 30,
		/// so vertical; T2 at (40,40) gives 30 &gt;= 30, so horizontal.
		/// </summary>
		private static bool AlignTabsHorizontally(Rectangle reT1, Rectangle reT2) {
			return reT2.X-reT1.X>=reT2.Y-reT1.Y;
		}
		
		private static bool AlignTabsVertically(Rectangle reT1, Rectangle reT2) {
			return !AlignTabsHorizontally(reT1, reT2);			
		}
		
		/// <summary>
		/// A missing element is an error only when bRequired is set. For a present element, a zero
		/// width or height is logged as an error, and a type that fails the predicate cet via
		/// VisuH.HasRequiredTypes makes the result false.
		/// </summary>
		private static bool CheckToplevelElem(IGeneratorArgs args, IVisualElemCreatorFactory elf, 
			                                  IVisualObject voTemplate, string stInstanceName, bool bRequired, VisuH.CheckElemTypeT cet) {
			bool xok = true;
			IVisualElem ve = VisuH.FindElemByName(voTemplate, stInstanceName);
			if (bRequired && ve == null) {
				ErrorVisu(args.Logger, voTemplate, string.Format(Strings.Gen_Visu_Check_TemplElemMissing_1, stInstanceName));
				xok = false;
			} else if (ve != null) {				
				Rectangle r = VisuH.Rectangle(ve);
				if (r.Width==0 || r.Height==0) {
					ErrorVisu(args.Logger, voTemplate, ve, string.Format(Strings.Gen_Visu_Check_TemplElemArea_1, stInstanceName));
				}
				if (!VisuH.HasRequiredTypes(elf, ve, cet)) {
					ErrorVisu(args.Logger, voTemplate, ve, string.Format(Strings.Gen_Visu_Check_TemplElemType_1, stInstanceName));
					xok = false;
				}
			}
			return xok;
		}
		
		#endregion
		#region Do
		
		/// <summary>
		/// Checks the types of storedData and settings and lets ArgumentException escape. cleanup
		/// is set to a no-op before the try, so the out parameter is assigned even when DoInternal
		/// throws. Exceptions are logged as in Check and give false; storedData stays as it was
		/// when the failure happens inside CreateVisus.
		/// </summary>
		public bool Do(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel, ref IGenericObject storedData, out ICleanupAction cleanup) {
			if (storedData != null && !(storedData is GenVisuMetaData))
				throw new ArgumentException("Incompatible stored data");
			if (args.Settings != null && !(args.Settings is GenVisuSettings))
				throw new ArgumentException("Incompatible generator settings");
			
			cleanup = new ActionNOP();
			try {
				return DoInternal(args, toplevel, ref storedData, out cleanup);
			} catch (GeneratorException ex) {
				args.Logger.Log(ELogSeverity.Error, ex.Position, ex.Message);
				return false ;
			} catch (Exception ex) {
				args.Logger.Log(ELogSeverity.Error, new LoggerPosObject(args.ProjectHandle, Guid.Empty, -1L, 0), ex.Message);
				return false ;
			}
		}
		
		/// <summary>
		/// Needs the namespace of the module base library, because the generated FB extends its
		/// AC_Visu_Base and the generated code calls its GetInstancePath; without it nothing is
		/// generated. Cleanup actions collected while generating are handed back in reverse order
		/// of registration, and the new metadata replaces storedData, becoming null when
		/// CreateVisus aborted.
		/// </summary>
		private static bool DoInternal(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel, ref IGenericObject storedData, out ICleanupAction cleanup) {
			GenVisuMetaData oldMD = (GenVisuMetaData) storedData;
			
			cleanup = new ActionNOP();
			// The progress task is announced with 5 steps, matching the five TaskProgress calls
			// per application group in CreateVisus.
			args.ProgressCB.NextTask(Strings.Gen_Visu_Task, 5, "");
			
			string stModuleBaseNamespace = GenH.GetModuleBaseLibNamespace(args.ProjectHandle, args.CompileInfo);
			if (stModuleBaseNamespace == null) {
				string stErrMsg = Strings.Err_Check_ACModuleBaseNotFoundInPool;
				args.Logger.Log(ELogSeverity.Error, new LoggerPosObject(args.ProjectHandle, Guid.Empty, -1L, 0), stErrMsg);
				return false ;
			}
			
			// Generator ausführen
			List<ICleanupAction> liCleanupActions = new List<ICleanupAction>();
			GenVisuMetaData newMD = CreateVisus(args, toplevel, oldMD, stModuleBaseNamespace, liCleanupActions);
			// Wir liefern storedData und cleanup
			storedData = newMD;
			cleanup = new CleanupList(Fun.Reversed<ICleanupAction>(liCleanupActions));
			
			return (newMD != null);
		}
		
		/// <summary>
		/// Uses the first child of the application whose type implements IVisualManagerObject and
		/// creates one when none exists. Three recorded changes follow: the maximum client count
		/// from the settings, per-visu instantiation per client, and the start visu set to
		/// Toplevel.
		/// </summary>
		private static void SetVisualManagerSettings(IGeneratorArgs args, Guid gdApp, GenVisuSettings settings, IList<IVisualObjectIdentification> activeVisuObjIds, List<PageVisuInf> inactivePageVisus) {
			// Visu-Manager der Applikation suchen, wenn es noch keinen gibt, wird er angelegt.
			Guid gdVisuMngrObj = Guid.Empty;
			foreach(IMetaObjectStub mos in OH.EnumChildren(args.ProjectHandle, gdApp)) {
				if (typeof(IVisualManagerObject).IsAssignableFrom(mos.ObjectType)) {
					gdVisuMngrObj = mos.ObjectGuid;
					break;
				}
			}
			if (gdVisuMngrObj == Guid.Empty) {
				// Create Visu-Manager
				CreateVisualManagerAction(args.ProjectHandle, gdApp, out gdVisuMngrObj);
			}
			
			{
				// The helper is bound to the manager object so the selection action can ask it
				// which visus and clients are currently available.
				IVisualizationClientInstantiation inst = ObjHelper.CreateInstance<IVisualizationClientInstantiation>(GUID_VISUALIZATION_INSTANTIATION);
				inst.Initialize(args.ProjectHandle, gdVisuMngrObj);
				
				DoAndRecord(args.UndoManager, SetVisualManagerMaxClientsAction(settings, args.ProjectHandle, gdVisuMngrObj));
				DoAndRecord(args.UndoManager, SetVisualManagerVisuClientSelectionAction(inst, activeVisuObjIds, inactivePageVisus, args.ProjectHandle, gdVisuMngrObj));
				DoAndRecord(args.UndoManager, SetVisualManagerTargetToToplevelAction(args.ProjectHandle, gdVisuMngrObj));
			}
		}
		
		/// <summary>
		/// Adds a new visual manager object below the application under the factory's name. The
		/// guid from Guid.NewGuid is only proposed; VMOGuid ends up as the guid returned by
		/// AddObject.
		/// </summary>
		private static void CreateVisualManagerAction(int nProj, Guid gdApp, out Guid VMOGuid) {
			IObjectFactory VMOFactory = ObjHelper.CreateInstance<IObjectFactory>(GUID_VISUAL_MANAGER_OBJECT_FACTORY);
			VMOGuid = Guid.NewGuid();
			IVisualManagerObject4 instVMO = ObjHelper.CreateInstance<IVisualManagerObject4>(GUID_VISUAL_MANAGER_OBJECT);
			VMOGuid = OH.OM.AddObject(nProj, gdApp, VMOGuid, instVMO, VMOFactory.Name, -1);
		}

		/// <summary>
		/// The current client count is read when the action is built, so undo restores that value;
		/// redo writes settings.MaxClients cast to int.
		/// </summary>
		private static IUndoableAction SetVisualManagerMaxClientsAction(GenVisuSettings settings, int nProj, Guid VMOGuid) {
			IVisualManagerObject4 vmo = OH.Resolve<IVisualManagerObject4>(nProj, VMOGuid);
			IVisualManagerViewSettings6 vws = vmo.ViewSettings as IVisualManagerViewSettings6;
			int oldMaxClients = vws.MaxNumOfClients;
			return new GenericObjAction<IVisualManagerObject>(nProj, VMOGuid,
			                                                  delegate(IVisualManagerObject vmo_) {
			                                                  	IVisualManagerViewSettings6 vws_ = vmo_.ViewSettings as IVisualManagerViewSettings6;
			                                                  	vws_.MaxNumOfClients = (int) settings.MaxClients;
			                                                  },
			                                                  delegate(IVisualManagerObject vmo_) {
			                                                  	IVisualManagerViewSettings6 vws_ = vmo_.ViewSettings as IVisualManagerViewSettings6;
			                                                  	vws_.MaxNumOfClients = oldMaxClients;
			                                                  },
			                                                  "Set Visu Manager Clients", "Reset Visu Manager Clients");
		}
		
		/// <summary>
		/// Redo sets the start visu to TOPLEVEL_VISU_NAME; undo restores the name read when the
		/// action was created.
		/// </summary>
		private static IUndoableAction SetVisualManagerTargetToToplevelAction(int nProj, Guid VMOGuid) {
			IVisualManagerObject4 vmo = OH.Resolve<IVisualManagerObject4>(nProj, VMOGuid);
			string oldStartVisu = vmo.ViewSettings.StartVisu;
			return new GenericObjAction<IVisualManagerObject4>(nProj, VMOGuid,
			                                                   delegate(IVisualManagerObject4 vmo_) {
			                                                   	IVisualManagerViewSettings vs_ = vmo_.ViewSettings;
			                                                   	vs_.StartVisu = TOPLEVEL_VISU_NAME;
			                                                   },
			                                                   delegate(IVisualManagerObject4 vmo_) {
			                                                   	IVisualManagerViewSettings vs_ = vmo_.ViewSettings;
			                                                   	vs_.StartVisu = oldStartVisu;
			                                                   },
			                                                   "Set Visu Manager StartVisu To Toplevel", "Reset Visu Manager StartVisu");
		}
		
		/// <summary>
		/// Redo turns off default behaviour for every available client, then gives each available
		/// visu a state: true when its guid is among activeVisuObjIds, false when it is among
		/// inactivePageVisus. The inactive test runs second and wins if both lists match. An
		/// explicit entry is created for every visu, set to file instance for true and no instance
		/// for false, and left as it is when neither list names the visu.
		/// </summary>
		private static IUndoableAction SetVisualManagerVisuClientSelectionAction(IVisualizationClientInstantiation instantiation, IList<IVisualObjectIdentification> activeVisuObjIds, List<PageVisuInf> inactivePageVisus, int nProj, Guid VMOGuid) {
			IVisualManagerObject4 vmo = OH.Resolve<IVisualManagerObject4>(nProj, VMOGuid);
			// Snapshot taken before redo runs; undo copies default flags and per-client behaviours
			// back from it.
			IVisualizationClientInstantiationStorage oldinstStor = vmo.CreateVisualizationInstantiationStorage();
			return new GenericObjAction<IVisualManagerObject4>(nProj, VMOGuid,
			                                                   delegate(IVisualManagerObject4 vmo_) {
			                                                   	IVisualizationInstantiationAvailableObjects currentObjs = instantiation.GetCurrentlyAvailableObjects();
			                                                   	IVisualizationClientInstantiationStorage instStor = vmo_.CreateVisualizationInstantiationStorage();
			                                                   	foreach (IVisualizationClientsReference client in currentObjs.CurrentlyAvailableClients) {
			                                                   		instStor.SetUseDefaultBehaviourForClient(client, false);
			                                                   	}
			                                                   	IVisualizationClientInstantiationExplicitEntry explEntry;
			                                                   	foreach (IVisualizationClientInstantiationAvailableEntry entry in currentObjs.AvailableEntries) {
			                                                   		bool? xActive = null;
			                                                   		foreach(IVisualObjectIdentification i in activeVisuObjIds) {
			                                                   			Guid gd = entry.Visualization.ObjectGuid;
			                                                   			if (gd.Equals(i.ObjectGuid))
			                                                   				xActive = true;
			                                                   		}
			                                                   		foreach(PageVisuInf pvi in inactivePageVisus) {
			                                                   			Guid gd = entry.Visualization.ObjectGuid;
			                                                   			if (gd.Equals(pvi.VisuGuid))
			                                                   				xActive = false;
			                                                   		}
			                                                   		foreach (IVisualizationClientsReference client in currentObjs.CurrentlyAvailableClients) {
			                                                   			if (!instStor.TryGetEntry(entry.Visualization, out explEntry)) {
			                                                   				explEntry = instStor.CreateAndAddEntry(entry.Visualization);
			                                                   			}
			                                                   			if(xActive!=null) {
			                                                   				if(xActive==true) {
			                                                   					explEntry.SetBehaviourForClient(client, VisualizationClientInstantiationBehaviour.ic_FileInstance);
			                                                   				} else {
			                                                   					explEntry.SetBehaviourForClient(client, VisualizationClientInstantiationBehaviour.ic_NoInstance);
			                                                   				}
			                                                   			}
			                                                   		}
			                                                   	}
			                                                   },
			                                                   delegate(IVisualManagerObject4 vmo_) {
			                                                   	// Undo restores each client's default flag and, for
			                                                   	// visus that had an explicit entry in the snapshot,
			                                                   	// that entry's behaviour per client. Entries that
			                                                   	// redo created for visus without an old entry keep
			                                                   	// their redo settings.
			                                                   	IVisualizationInstantiationAvailableObjects currentObjs = instantiation.GetCurrentlyAvailableObjects();
			                                                   	IVisualizationClientInstantiationStorage instStor = vmo_.CreateVisualizationInstantiationStorage();
			                                                   	foreach (IVisualizationClientsReference client in currentObjs.CurrentlyAvailableClients) {
			                                                   		instStor.SetUseDefaultBehaviourForClient(client, oldinstStor.UseDefaultBehaviourForClient(client));
			                                                   	}
			                                                   	IVisualizationClientInstantiationExplicitEntry oldEntry, newEntry;
			                                                   	foreach (IVisualizationClientInstantiationAvailableEntry entry in currentObjs.AvailableEntries) {
			                                                   		foreach (IVisualizationClientsReference client in currentObjs.CurrentlyAvailableClients) {
			                                                   			if(oldinstStor.TryGetEntry(entry.Visualization, out oldEntry)) {
			                                                   				if (!instStor.TryGetEntry(entry.Visualization, out newEntry)) {
			                                                   					newEntry = instStor.CreateAndAddEntry(entry.Visualization);
			                                                   				}
			                                                   				newEntry.SetBehaviourForClient(client, oldEntry.GetBehaviourForClient(client));
			                                                   			}
			                                                   		}
			                                                   	}
			                                                   },
			                                                   "Set Visu Manager Visualization Selection", "Reset Visu Manager Visualization Selection");
		}
		
		/// <summary>
		/// Per application group the order is fixed: scan embedded visus, create page visus, build
		/// the FB and toplevel (which yields the page frame size), embed frames into the pages,
		/// delete pages of the old run that are gone. Pages come first because frame indices and
		/// tab flags derive from them, and page frames are sized from the toplevel frame. Visual
		/// manager settings follow after the loop because visuObjIds and inactivePageVisus collect
		/// entries from all groups.
		/// </summary>
		private static GenVisuMetaData CreateVisus(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel, GenVisuMetaData gvMetaDataOld, string stModuleBaseNamespace, List<ICleanupAction> cleanupActions) {
			
			GenVisuSettings settings = (GenVisuSettings) args.Settings;
			IModuleRepository repository = args.Repository;
			int nProj = args.ProjectHandle;

			IList<IList<IModuleInstance>> pools;
			IList<IModuleInstance> liPool;
			PartitionInstances(args, toplevel, out pools, out liPool);
			IVisualElemCreatorFactory elf = VisuH.ElemFactory();
			
			List<Guid> appGuids = new List<Guid>();
			List<IVisualObjectIdentification> visuObjIds = new List<IVisualObjectIdentification>();
			List<PageVisuInf> inactivePageVisus = new List<PageVisuInf>();
			
			List<GenVisuAppMetaData> appMDs = new List<GenVisuAppMetaData>();

			// Toplevel-Schleife
			foreach(IList<IModuleInstance> tls in pools) {
				IModuleInstance miTl = Fun.First<IModuleInstance>(tls);
				IModule mdTl = repository.Find(miTl.ModulePath);
				// The pool group is skipped here; its instances are joined to each application's
				// list below.
				if (GenH.IsInPoolTL(mdTl, miTl)) continue;
				
				string stAppPath = GenH.GetHomeLocationTL(mdTl, miTl);
				Guid gdApp = GenH.FindAppByPath(nProj, stAppPath);
				// Several groups can share one application; it is kept once so
				// SetVisualManagerSettings runs once per application.
				if (!appGuids.Contains(gdApp)) {
					appGuids.Add(gdApp);
				}
				// Null on a first run or for a new application, which makes the steps below create
				// everything afresh.
				GenVisuAppMetaData appMetaDataOld = FindAppMetaData(gvMetaDataOld, gdApp);
				
				// Scanne nach Embedded-Visus ohne Target und nach Visus mit Target
				args.ProgressCB.TaskProgress(Strings.Gen_Visu_TaskP_Scan);
				// Keys of the result are the guids of the host instances whose pages will show the
				// embedded visus.
				Dictionary<Guid, List<EmbeddedVisuAnchor>> embeddedVisus = ScanEmbeddedVisus(args, Fun.Join<IModuleInstance>(tls, liPool), gdApp);
				
				// OrdnerId
				Guid gdFolder = FindOrCreateFolder(args.ProjectHandle, gdApp);
				
				// 1. Erzeuge Page-Visus, die es noch nicht gibt
				args.ProgressCB.TaskProgress(Strings.Gen_Visu_TaskP_CreatePages);
				// Every page returned here is also appended to inactivePageVisus, which collects
				// pages across all groups.
				List<PageVisuInf> pageVisus = CreateMissingPageVisus(args, elf, Fun.Join<IModuleInstance>(tls, liPool), gdApp, gdFolder, appMetaDataOld, cleanupActions, inactivePageVisus);
				
				// 2. Erzeuge oder aktualisiere die Struktur-Visu (Toplevel) aus dem Template und verdrahte das Frame mit den Page-Visus.
				//    Resultat ist der Identifier der FB-Array-Expression.
				string stFBVisuArrayName;
				args.ProgressCB.TaskProgress(Strings.Gen_Visu_TaskP_CreateToplevel);
				// Returns the name of the pointer-to-pointer variable and hands out the size of
				// the toplevel frame after tab layout as sizePageFrame.
				stFBVisuArrayName = CreateOrUpdateToplevelVisu(args, settings, elf, Fun.Join<IModuleInstance>(tls, liPool), gdApp, gdFolder, cleanupActions, pageVisus, stModuleBaseNamespace, out Size sizePageFrame, visuObjIds, appMetaDataOld==null?null:appMetaDataOld.ToplevelMetaData, out GenToplevelVisuMetaData toplevelMetaData);
				// Null means the toplevel had no Frame element; generation stops and Do reports
				// failure through null metadata.
				if (stFBVisuArrayName == null) return null;

				// 3. Bette die Embedded- sowie Sub-Page-Visus in die Page-Visus ein.
				args.ProgressCB.TaskProgress(Strings.Gen_Visu_TaskP_Update);
				// stFBVisuArrayName holds g_paACVisuPtr here, which embedded frames receive as a
				// parameter.
				List<GenVisuPageMetaData> pagesMetaData = UpdatePageVisus(args, elf, gdApp, stFBVisuArrayName, sizePageFrame, appMetaDataOld, cleanupActions, pageVisus, embeddedVisus);
				
				// 4. Entferne alte Page-Visus, die nicht mehr gebraucht werden.
				args.ProgressCB.TaskProgress(Strings.Gen_Visu_TaskP_Remove);
				// Runs after the pages of this run are known; old pages whose names no longer
				// occur are deleted.
				RemoveUnusedPageVisualizations(args, gdApp, appMetaDataOld, pageVisus);
				
				// Metadata
				appMDs.Add(new GenVisuAppMetaData(gdApp, pagesMetaData, toplevelMetaData));
			} // Ende toplevel module instance Schleife
			
			foreach(Guid gdApp in appGuids) {
				SetVisualManagerSettings(args, gdApp, settings, visuObjIds, inactivePageVisus);
			}
			
			return new GenVisuMetaData(appMDs);
		}
		
		/// <summary>
		/// Groups toplevel instances by application with GenH.SameApp and picks the first group
		/// whose first instance is a pool toplevel. liPool is that group, or an empty tuple; the
		/// group also stays in ps, which is why callers skip it with IsInPoolTL.
		/// </summary>
		private static void PartitionInstances(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel, out IList<IList<IModuleInstance>> ps, out IList<IModuleInstance> liPool) {
			ps = Fun.Partition<IModuleInstance>(GenH.SameApp(args.Repository), toplevel);
			liPool = Fun.Find<IList<IModuleInstance>>(delegate(IList<IModuleInstance> mis) {
			                 	IModule m = args.Repository.Find(mis[0].ModulePath);
			                 	return GenH.IsInPoolTL(m, mis[0]);
			                 }, ps);
			if (liPool == null)
				liPool = Fun.Tuple<IModuleInstance>();
		}
		
		/// <summary>
		/// Reuses the first child folder of the application named AC_Visu, compared
		/// case-insensitively, or creates one; generated pages, toplevel, FB, GVL and program go
		/// there.
		/// </summary>
		private static Guid FindOrCreateFolder(int nProj, Guid gdApp) {
			IStructuredView sv = ObjHelper.GetSV(nProj, false);
			ISVNode app = sv.GetNode(gdApp);
			ISVNode folder = Fun.Find<ISVNode>(IsVisuFolder, app.Children);
			if (folder == null)
				return ObjHelper.CreateFolder(nProj, "AC_Visu", gdApp, false);
			return folder.ObjectGuid;
		}
		
		private static bool IsVisuFolder(ISVNode nd) {
			return nd.IsFolder && GenH.StrEqCI("AC_Visu", nd.Name);
		}
		
		/// <summary>
		/// Null when there was no previous run or the application was not part of it.
		/// </summary>
		private static GenVisuAppMetaData FindAppMetaData(GenVisuMetaData gvMetaDataOld, Guid gdApp) {
			if (gvMetaDataOld == null) return null;
			return Fun.Find<GenVisuAppMetaData>(delegate (GenVisuAppMetaData appMD_) {
			                                               	return gdApp == appMD_.ApplicationGuid;
			                                               }, gvMetaDataOld.ApplicationsMetaData);
		}
		
		/// <summary>
		/// Untargeted embedded visus are collected in the first pass and targeted ones in the
		/// second, so for each host the untargeted anchors come first in the list;
		/// UpdateEmbeddedFrames processes them in that order.
		/// </summary>
		private static Dictionary<Guid, List<EmbeddedVisuAnchor>> ScanEmbeddedVisus(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel, Guid gdApp) {
			Dictionary<Guid, List<EmbeddedVisuAnchor>> visus = new Dictionary<Guid, List<EmbeddedVisuAnchor>>();
			
			foreach(IModuleInstance mi in toplevel) {
				ScanNextAncestorVisus(args, mi, visus, gdApp);
			}
			foreach(IModuleInstance mi in toplevel) {
				ScanExplicitTargetVisus(args, toplevel, mi, visus, gdApp);
			}
			
			return visus;
		}

		/**
		 * Scannt den Modulinstanzteilbaum beginnend an der gegebenen Toplevel-Instanz. Alle Embedded-Visus ohne Target
		 * werden beim nächsten Vorfahren mit Page-Visu eingetragen.
		 */
		private static void ScanNextAncestorVisus(IGeneratorArgs args, IModuleInstance tl, Dictionary<Guid, List<EmbeddedVisuAnchor>> visus, Guid gdApp) {
			// Depth-first walk that carries with each instance the nearest strict ancestor having
			// a page visu, null at a toplevel. An instance's own untargeted embedded visus go to
			// that ancestor, not to the instance itself; only its children see the instance as
			// host when it has a page visu.
			Stack<Pair<IModuleInstance, IModuleInstance>> stk = new Stack<Pair<IModuleInstance, IModuleInstance>>();
			stk.Push(PairH.Create((IModuleInstance) null, tl));
			while(stk.Count!=0) {
				Pair<IModuleInstance, IModuleInstance> p = stk.Pop();
				IModuleInstance miAncestor = p.first;
				IModuleInstance mi = p.second;
				IModule md = args.Repository.Find(mi.ModulePath);
				
				ICollection<IEmbeddedVisuInfo> lstEmbeddedVisus = GenH.GetEmbeddedVisus(md, mi);
				foreach(IEmbeddedVisuInfo evd in Fun.Filter<IEmbeddedVisuInfo>(delegate(IEmbeddedVisuInfo vd) { return vd.Target==""; }, lstEmbeddedVisus)) {
					EmbeddedVisuAnchor evi = new EmbeddedVisuAnchor(mi, evd.LinkId, evd.VisuName);
					GenH.Insert(visus, miAncestor.InstanceGuid, evi);
				}

				// Example: A (page) -> B (no page) -> C. B's untargeted visus go to A, and C's
				// too, because B passes A on unchanged.
				IModuleInstance miAncest = GenH.GetPageVisu(md, mi)==""?miAncestor:mi;
				// Submodules are pushed in reverse so they are popped in their natural order.
				foreach(IModuleInstance miSub in Fun.Reversed<IModuleInstance>(GenH.Submodules(mi))) {
					stk.Push(PairH.Create(miAncest, miSub));
				}
			}
		}

		/**
		 * Suche nach allen Embedded-Visus mit Target. Das Target wird als relativer Pfad ausgehend
		 * von der Modulinstanz ausgewertet und die Embedded-Visu beim Ziel eingetragen.
		 */
		private static void ScanExplicitTargetVisus(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel, 
		                                            IModuleInstance tl, Dictionary<Guid, List<EmbeddedVisuAnchor>> visus, Guid gdApp) {
			// Same traversal; the target is a '/'-separated path resolved relative to the
			// embedding instance, and the anchor is filed under the target's guid.
			Stack<IModuleInstance> stk = new Stack<IModuleInstance>();
			stk.Push(tl);
			while(stk.Count!=0) {
				IModuleInstance mi = stk.Pop();
				IModule md = args.Repository.Find(mi.ModulePath);
				ICollection<IEmbeddedVisuInfo> lstEmbeddedVisus = GenH.GetEmbeddedVisus(md, mi);
				
				foreach(IEmbeddedVisuInfo evd in Fun.Filter<IEmbeddedVisuInfo>(delegate(IEmbeddedVisuInfo vd) { return vd.Target!=""; }, lstEmbeddedVisus)) {
					DPath dp = new DPath(evd.Target, '/');
					IModuleInstance miTarget = PathH.FollowRelativePath(toplevel, mi, dp);
					EmbeddedVisuAnchor evi = new EmbeddedVisuAnchor(mi, evd.LinkId, evd.VisuName);
					GenH.Insert(visus, miTarget.InstanceGuid, evi);
				}
				
				foreach(IModuleInstance miSub in Fun.Reversed<IModuleInstance>(GenH.Submodules(mi))) {
					stk.Push(miSub);
				}
			}
		}
		
		/// Lege fehlende Page-Visus an. Existiert eine aus einem früheren Durchlauf, dann wird sie verwendet, sonst wird sie angelegt.
		private static List<PageVisuInf> CreateMissingPageVisus(IGeneratorArgs args, IVisualElemCreatorFactory elf,
		                                                        IEnumerable<IModuleInstance> toplevel, Guid gdApp, Guid gdFolder, GenVisuAppMetaData appMetaDataOld,
		                                                        List<ICleanupAction> cleanupActions, List<PageVisuInf> inactivePageVisus /*out*/) {
			// Frame indices are assigned as result.Count, so they run 0, 1, 2 … in traversal order
			// over all instances with a page visu. The toplevel frame lists page visus in the same
			// order, which is what lets uiCurFrameIdx select a page by index. Instances without a
			// page visu get no entry and no index.
			List<PageVisuInf> result = new List<PageVisuInf>();
			// Iteriere über alle Toplevelitems des Pools.
			foreach (IModuleInstance mi_tlAll in toplevel) {
				// Iteriere ueber alle Submodule
				foreach (IModuleInstance mi_tl in GenH.SubTree(mi_tlAll)) {
					// The old page record links this instance to the visu name used in the
					// previous run.
					GenVisuPageMetaData pageOld = FindPageMetaData(appMetaDataOld, mi_tl.InstanceGuid);
					Guid visuId = FindOrCreatePageVisu(args, elf, mi_tl, cleanupActions, gdApp, gdFolder, pageOld);
					if (visuId != Guid.Empty) {
						IModule md = args.Repository.Find(mi_tl.ModulePath);
						result.Add(new PageVisuInf(mi_tl, visuId, result.Count, GenH.VisuToplevelTab(md, mi_tl)));
					}
				}
			}
			// Die angelegten Page-Visus sind zunächst alle inaktiv ...
			inactivePageVisus.AddRange(result);
			return result;
		}
		
		/// <summary>
		/// Looks up the previous run's page record by instance guid; null when absent.
		/// </summary>
		private static GenVisuPageMetaData FindPageMetaData(GenVisuAppMetaData appMetaDataOld, Guid gdModuleInstance) {
			if (appMetaDataOld == null) return null;
			return Fun.Find<GenVisuPageMetaData>(delegate(GenVisuPageMetaData p) {
			                                         	return p.ModuleInstanceGuid==gdModuleInstance; }, appMetaDataOld.PagesMetaData);
		}
		
		/// <summary>
		/// Guid.Empty for instances without a page visu. Otherwise reuses a visual object below the
		/// application whose name equals the old record's name, ignoring case, or creates a new
		/// visu in the folder with a unique POU name built by GetGeneratedPageVisuBaseName.
		/// </summary>
		private static Guid FindOrCreatePageVisu(IGeneratorArgs args, IVisualElemCreatorFactory elf, IModuleInstance mi,
		                                         List<ICleanupAction> cleanupActions, Guid gdApp, Guid gdFolder, GenVisuPageMetaData oldPage) {
			IModule md = args.Repository.Find(mi.ModulePath);
			string stVisuPageDeclName = GenH.GetPageVisu(md, mi);
			if (stVisuPageDeclName == "") return Guid.Empty;
			
			IMetaObjectStub mosVisu = null;
			if (oldPage!=null) {
				mosVisu = Fun.Find<IMetaObjectStub>(delegate (IMetaObjectStub mos_) { return GenH.StrEqCI(oldPage.VisuName, mos_.Name); },
					OH.EnumChildrenTS<IVisualObject>(args.ProjectHandle, gdApp));
			}
			Guid gdPageVisu = Guid.Empty;
			if (mosVisu!=null) {
				gdPageVisu = mosVisu.ObjectGuid;
			} else {
				string stPOUName = ObjHelper.GetUniquePOUName(args.ProjectHandle, gdApp, GetGeneratedPageVisuBaseName(mi));
				gdPageVisu = VisuH.Create(args.ProjectHandle, stPOUName, "", gdApp, gdFolder, true);
			}
			return gdPageVisu;
		}
		
		private static string GetGeneratedPageVisuBaseName(IModuleInstance mi) {
			// Base name is Page_ plus the instance path rendered with '_'; GetUniquePOUName may
			// still alter it when the name is taken.
			return "Page_"+GenH.GetInstancePath(mi).ToString("_");
		}

		/// <summary>
		/// Erzeuge die Struktur-Visu (Toplevel) samt FB, FB-Instanzen und Task. Sie definiert, welche Seite wann angezeigt wird.
		/// </summary>
		private static string CreateOrUpdateToplevelVisu(IGeneratorArgs args, GenVisuSettings settings, IVisualElemCreatorFactory elf, IEnumerable<IModuleInstance> toplevel, Guid gdApp, Guid gdFolder, List<ICleanupAction> cleanupActions, IList<PageVisuInf> pageVisus, string stModuleBaseNamespace, out Size sizePageFrame, IList<IVisualObjectIdentification> visuObjIds, GenToplevelVisuMetaData oldToplevelMetaData, out GenToplevelVisuMetaData toplevelMetaData) {
			// Order matters: the FB must exist before the GVL declares an array of it, and tabs
			// bind to the tab flags that CreateVisuFB generated. The toplevel is rebuilt from the
			// template when it is missing or there is no old metadata, otherwise its tabs are
			// updated in place. sizePageFrame is read after tab layout, which may have shrunk the
			// frame.
			string stNameGenVisuArray = "g_aACVisu";
		    string stNameGenVisuArrayPtr = "g_aACVisuPtr";
			string stNameGenVisuArrayPtrPtr = "g_paACVisuPtr";
			sizePageFrame = new Size(0, 0);
			int idxFrameObj = -1;
			toplevelMetaData = null;
			
			// Erzeuge den Visu-FB
			Dictionary<PageVisuInf, string> diTabFlags;
			// diTabFlags receives the unique tab flag name for each page that has a toplevel tab.
			string stFBVisuName = CreateVisuFB(args, gdApp, gdFolder, cleanupActions, toplevel, pageVisus, stModuleBaseNamespace, out diTabFlags);
			
			// Erzeuge die Instanzen des FBs im GVL als Array der Länge <clients>, dazu ein Pointer-Array
			// auf die Instanzen und einen Pointer auf das Pointer-Array.
			string stFBVisu = InstantiateVisuFB(args, settings, gdApp, gdFolder, cleanupActions, stFBVisuName, stNameGenVisuArray, stNameGenVisuArrayPtr, stNameGenVisuArrayPtrPtr, stModuleBaseNamespace);
			
			// stFBVisu is g_aACVisuPtr[CURRENTCLIENTID]^, the expression through which toplevel
			// elements reach the current client's FB instance.
			IVisualObject toplevelObj = VisuH.FindVisu(args.ProjectHandle, gdApp, TOPLEVEL_VISU_NAME);
			Guid gdVisu = toplevelObj == null ? Guid.Empty : toplevelObj.MetaObject.ObjectGuid;
			
			// Without old metadata the existing toplevel cannot be matched to earlier tabs, so it
			// is deleted and copied again from the template, then resized to the configured page
			// size.
			if (toplevelObj==null || oldToplevelMetaData==null) {
				if (toplevelObj != null) {
					OH.Remove(toplevelObj.MetaObject);
					gdVisu = Guid.Empty;
				}
				// Erzeuge Toplevelvisu per Kopie aus dem Template
				IVisualObject objTemplate = FindToplevelTemplate(args, settings, gdApp);
				gdVisu = VisuH.CopyVisu(args.ProjectHandle, gdApp, gdFolder, TOPLEVEL_VISU_NAME, true, objTemplate.MetaObject.ProjectHandle, objTemplate.MetaObject.ObjectGuid);
				ResizeVisu(args, gdVisu, new Size((int) settings.PageWidth, (int) settings.PageHeight));
				toplevelObj = OH.Resolve<IVisualObject>(args.ProjectHandle, gdVisu);
				int idxTabTemplate1 = VisuH.FindElemIdxByName(toplevelObj, TOPLEVEL_TAB_1_NAME);
				int idxTabTemplate2 = VisuH.FindElemIdxByName(toplevelObj, TOPLEVEL_TAB_2_NAME);
				idxFrameObj = VisuH.FindElemIdxByName(toplevelObj, "Frame");
				// The copy lacks a Frame: the error is logged at the visu, and null makes
				// CreateVisus abort.
				if (idxFrameObj == -1) {
					args.Logger.Log(ELogSeverity.Error, new LoggerPosObject(args.ProjectHandle, toplevelObj.MetaObject.ObjectGuid, -1L, 0), Strings.Gen_Visu_DamagedMissingFrame);
					return null;
				}
				CreateToplevelTabs(args, settings, elf, gdVisu, idxTabTemplate1, idxTabTemplate2, toplevel, pageVisus, stFBVisu, diTabFlags, out toplevelMetaData);
				ConfigureToplevelElements(args, elf, gdVisu, stFBVisu);
			} else {
				// toplevelObj != null && oldToplevelMetaData!=null
				idxFrameObj = VisuH.FindElemIdxByName(toplevelObj, "Frame");
				if (idxFrameObj == -1) {
					args.Logger.Log(ELogSeverity.Error, new LoggerPosObject(args.ProjectHandle, toplevelObj.MetaObject.ObjectGuid, -1L, 0), Strings.Gen_Visu_DamagedMissingFrame);
					return null;
				}
				// Update path: existing tabs keep their positions and texts, new ones are laid out
				// after the last old tab.
				UpdateToplevelTabs(args, settings, elf, gdApp, gdVisu, toplevel, pageVisus, stFBVisu, diTabFlags, oldToplevelMetaData, out toplevelMetaData);
			}

			// Resolved again because the tab edits replaced elements; the frame may also have been
			// moved or shrunk by EnlargeTabspace*.
			toplevelObj = OH.Resolve<IVisualObject>(args.ProjectHandle, gdVisu);
			idxFrameObj = VisuH.FindElemIdxByName(toplevelObj, "Frame");
			IVisualElem10 veFrame = (IVisualElem10) toplevelObj.VisualElemList[idxFrameObj];
			sizePageFrame = VisuH.Rectangle(veFrame).Size;
			
			// Only the toplevel visu is reported as active to the visual manager.
			visuObjIds.Add(new VisualObjectIdentification(gdVisu, string.Empty));
			// Entry i of the frame is the name of page visu i, matching FrameIndex, so writing a
			// page's index into uiCurFrameIdx shows that page.
			string[] stVisusForFrame = Fun.ToArr<string>(Fun.Map<PageVisuInf, string>(delegate (PageVisuInf pvi) { return OH.GetObjName(args.ProjectHandle, pvi.VisuGuid); }, string.Empty, pageVisus));
			IFrameCreator2 frTL = VisuH.CreatorFrame(elf, veFrame);
			frTL.SwitchFrameVariable = stFBVisu+".uiCurFrameIdx";
			frTL.SetContainedVisualizations(stVisusForFrame, args.ProjectHandle, gdApp);
			DoAndRecord(args.UndoManager, VisuH.ReplaceElemAction(args.ProjectHandle, gdVisu, veFrame.Id, frTL));
			
			// The task program calls each element of g_aACVisu cyclically; the visu FB runs only
			// through this call.
			CreateGenVisuTask(args, settings, cleanupActions, gdApp, gdFolder, stNameGenVisuArray);
			AddVisuGlobalClientManagerLib(args, gdApp);
			
			return stNameGenVisuArrayPtrPtr;
		}
		
		/// <summary>
		/// Ensures the application has a library manager, creating one when its guid is empty, and
		/// adds the placeholder library with resolution "*" only when no library with that title
		/// and company is present.
		/// </summary>
		private static void AddVisuGlobalClientManagerLib(IGeneratorArgs args, Guid gdApp) {
			int nProj = args.ProjectHandle;
			Guid glm_Guid = LibH.GetAppLibManGuid(nProj, gdApp);
			if (glm_Guid==Guid.Empty) {
				glm_Guid = LibH.CreateLibManObject(nProj, gdApp);
			}
			if (LibH.ContainsLibByTitleAndCompany(nProj, glm_Guid, LIB_VISU_GLOBALCLIENTMANAGER, COMPANY_VISU_GLOBALCLIENTMANAGER)) return;
			
			// Create a resolution.
			String libraryResolution = LibH.GetResolutionString(LIB_VISU_GLOBALCLIENTMANAGER, "*", COMPANY_VISU_GLOBALCLIENTMANAGER);
			
			DoAndRecord(args.UndoManager, LibH.AddPlaceholderLibAction(nProj, glm_Guid, LIB_VISU_GLOBALCLIENTMANAGER, libraryResolution));
		}
		
		private static void ResizeVisu(IGeneratorArgs args, Guid gdVisu, Size szNew) {
			DoAndRecord(args.UndoManager, ResizeVisuAction(args.ProjectHandle, gdVisu, szNew));
		}

		/// <summary>
		/// The visu's size is captured when the action is built; undo restores it, redo applies
		/// szNew through VisuH.ResizeVisu.
		/// </summary>
		private static IReversableUndoableAction ResizeVisuAction(int nProj, Guid gdVisu, Size szNew) {
			IVisualObject vo = OH.Resolve<IVisualObject>(nProj, gdVisu);
			Size szOld = vo.Size;
			return new GenericObjAction<IVisualObject>(nProj, gdVisu,
			                                           delegate (IVisualObject vo_) { 
			                                           	VisuH.ResizeVisu(vo_, szNew); 
			                                           },
			                                           delegate (IVisualObject vo_) { 
			                                           	VisuH.ResizeVisu(vo_, szOld); 
			                                           },
			                                           "Resize visualization", "Resize visualization");
		}
		
		/// <summary>
		/// A configured template must be given as a qualified name and is searched without an
		/// application (Guid.Empty). Without a setting, the default GenVisu_Toplevel_Template of
		/// the application's AC_ModuleBase library is used. Null when the library handle is -1 or
		/// nothing matches; Check reports both cases.
		/// </summary>
		private static IVisualObject FindToplevelTemplate(IGeneratorArgs args, GenVisuSettings settings, Guid gdApp) {
			// Suche das Template gemaess Vorgabe in den Settings - muss qualifiziert angegeben werden.
			if (settings.ToplevelTemplate!="") {
				IMetaObjectStub mosVuisu = LibH.FindVisuByQualifiedName(args.ProjectHandle, Guid.Empty, settings.ToplevelTemplate);
				if (mosVuisu == null) return null;
				return OH.Resolve<IVisualObject>(mosVuisu);
			}

			int nAcModuleBaseLibHandle = LibH.GetLibraryHandle(args.ProjectHandle, gdApp, "AC_ModuleBase");
			if (nAcModuleBaseLibHandle==-1) return null;
			return VisuH.FindVisu(nAcModuleBaseLibHandle, Guid.Empty, "GenVisu_Toplevel_Template");
		}
		
		/// <summary>
		/// Finds or creates AC_GenVisu_Task with 30 and a 50 ms span, sets those properties again
		/// for an existing task, then attaches AC_GenVisu_Prg, which loops over all client indices.
		/// </summary>
		private static void CreateGenVisuTask(IGeneratorArgs args, GenVisuSettings settings, List<ICleanupAction> cleanupActions, Guid gdApp, Guid gdFolder, string stFBArrayPath) {
			string stTaskName = "AC_GenVisu_Task";
			
			// Erzeuge einen Task
			Guid gdTask = GenStandard.FindOrCreateTask(args.ProjectHandle, gdApp, stTaskName, 30, new TimeSpan(0, 0, 0, 0, 50), true);
			GenStandard.SetTaskProperties(args, gdTask, 30, new TimeSpan(0, 0, 0, 0, 50));
			
			// Lokale Variablen
			string stDeclTaskPrg = "VAR\n    i : INT ;\nEND_VAR\n";
			
			// Example: MaxClients 4 generates FOR i := 0 TO 3 DO g_aACVisu[i]() ; END_FOR.
			// Invariant formatting keeps the bound free of culture-specific digits.
			string stCallTaskPrg = string.Format(NumberFormatInfo.InvariantInfo,
			                                     "FOR i := 0 TO {0} DO\n    {1}[i]() ;\nEND_FOR\n",
			                                     settings.MaxClients - 1u, stFBArrayPath);
			
			// Erzeuge das Programm und füge es dem Task hinzu.
			ObjHelper.CreatePrgAndAddToTask(cleanupActions, args, gdApp, gdFolder, gdTask, "AC_GenVisu_Prg", stDeclTaskPrg, stCallTaskPrg, true);
		}
		
		/// <summary>
		/// Wires the optional navigation elements to the current client's FB instance: Up, Back and
		/// Forward to their command, state and pressed variables, and Address to show stAddr.
		/// Status is left untouched. Each change replaces the element through a recorded action.
		/// </summary>
		private static void ConfigureToplevelElements(IGeneratorArgs args, IVisualElemCreatorFactory elf, Guid gdVisu, string stFBInstExp) {
			IInputActionCreatorFactory inf = VisuH.InputFactory();
			
			IVisualObject objVisu = OH.Resolve<IVisualObject>(args.ProjectHandle, gdVisu);
			IVisualElem10 veUp = VisuH.FindElemByName(objVisu, "Up");
			IVisualElem10 veBack = VisuH.FindElemByName(objVisu, "Back");
			IVisualElem10 veFwd = VisuH.FindElemByName(objVisu, "Forward");
			IVisualElem10 veAddr = VisuH.FindElemByName(objVisu, "Address");
			
			if(veUp != null) {
				ConfigureNaviButton(
					args, elf, inf, gdVisu, veUp, 
					stFBInstExp, "xUp", "iUpState", "xUpPressed");
			}
			if(veBack != null) {
				ConfigureNaviButton(
					args, elf, inf, gdVisu, veBack,
					stFBInstExp, "xBack", "iBackState", "xBackPressed");
			}
			if(veFwd != null) {
				ConfigureNaviButton(
					args, elf, inf, gdVisu, veFwd,
					stFBInstExp, "xFwd", "iFwdState", "xFwdPressed");
			}
			if(veAddr != null) {
				ITextfieldCreator cr = (ITextfieldCreator) VisuH.Creator(elf, veAddr);
				// "%s" is the format string that renders the text variable set on the next line.
				cr.Text = "%s";
				cr.TextVariableExpression = stFBInstExp + ".stAddr";
				DoAndRecord(args.UndoManager, VisuH.ReplaceElemAction(args.ProjectHandle, gdVisu, veAddr.Id, cr));
			}
		}
		
		/// Konfiguriert einen Navigationsbutton der Toplevel-Visu.
		/// stCmdVar=xUp, stStateVar=iUpState, stPressedVar=xUpPressed
		private static void ConfigureNaviButton(IGeneratorArgs args, IVisualElemCreatorFactory elf,
		                                        IInputActionCreatorFactory inf, Guid gdVisu, IVisualElem10 ve, 
		                                        string stFBInstExp, string stCmdVar, string stStateVar, string stPressedVar) {
			// Inputs are disabled while the state variable equals 2. A button also uses that
			// condition as its colour toggle. A frame element instead switches its contained visu
			// by the state variable and sets the pressed variable TRUE on mouse down and FALSE on
			// mouse up. In every case a click sets the command variable, e.g.
			// g_aACVisuPtr[CURRENTCLIENTID]^.xUp, to TRUE.
			IVisualElemCreator cr = VisuH.Creator(elf, ve);
			
			// The creator must support animation or this cast throws; button and frame support are
			// optional and decide the branch below.
			IAnimatedElementCreator crAnim  = (IAnimatedElementCreator) cr;
			IButtonCreator          crButt  = cr as IButtonCreator;
			IFrameCreator2           crFrame = cr as IFrameCreator2;
			
			string stDeactivateParam = stFBInstExp + "." + stStateVar + " = 2";
			crAnim.DeactivateInputsExpression = stDeactivateParam;
			
			if (crButt != null) {
				// Buttonkonfiguration
				crButt.ToggleColorExpression = stDeactivateParam;
			} else if (crFrame != null) {
				// Framekonfiguration
				crFrame.SwitchFrameVariable = (stFBInstExp + "." + stStateVar);
				
				IInputActionCreator acPressedDown = VisuH.SetVariableInputAction(inf, stFBInstExp + "." + stPressedVar, "TRUE");
				VisuH.AddMouseDownAction(cr, acPressedDown);
				IInputActionCreator acPressedUp = VisuH.SetVariableInputAction(inf, stFBInstExp + "." + stPressedVar, "FALSE");
				VisuH.AddMouseUpAction(cr, acPressedUp);
			}
			IInputActionCreator acCmd = VisuH.SetVariableInputAction(inf, stFBInstExp + "." + stCmdVar, "TRUE");
			VisuH.AddMouseClickAction(cr, acCmd);
			DoAndRecord(args.UndoManager, VisuH.ReplaceElemAction(args.ProjectHandle, gdVisu, ve.Id, cr));
		}
		
		/// Erzeugt den von AC_Visu_Base abgeleiteten Visu-FB mit den Tab-Flags und den Methoden GetAncestor und OnFrameIndexChanged.
		private static string CreateVisuFB(IGeneratorArgs args, Guid gdApp, Guid gdFolder, List<ICleanupAction> cleanupActions,
		                                   IEnumerable<IModuleInstance> toplevel, IList<PageVisuInf> pageVisus, string stModuleBaseNamespace,
		                                   out Dictionary<PageVisuInf, string> diTabFlags) {
			// Builds three maps from pageVisus and the instance trees: instance guid to frame
			// index, child frame to nearest ancestor frame, and tab frame to all frame indices
			// below it. The FB declares one BOOL output per tab flag, and its body only calls
			// SUPER^(); the generated methods carry the tree logic. The POU is registered for
			// cleanup.
			int nProj = args.ProjectHandle;
			
			// Ordne jeder Modulinstanz ihren Frame-Index zu ...
			// ... und erstelle für jedes Toplevel-Tab einen eindeutigen Namen des Tab-Flags.
			diTabFlags = new Dictionary<PageVisuInf, string>();
			Dictionary<string, bool> diTabFlagNames = new Dictionary<string, bool>();
			
			Dictionary<Guid, int> diFrameIndices = new Dictionary<Guid, int>();
			foreach(PageVisuInf pvi in pageVisus) {
				IModuleInstance mi = pvi.Instance;
				// Add throws if an instance appears twice in pageVisus.
				diFrameIndices.Add(mi.InstanceGuid, pvi.FrameIndex);
				if (pvi.ToplevelTab) {
					// Flag names come from the instance path; on a clash an 'x' is appended until
					// the name is unique. Example: two paths both rendering as A_B give xA_B and
					// xA_Bx.
					string stTabFlagName = "x" + GenH.GetInstancePath(mi).ToString("_");
					while (diTabFlagNames.ContainsKey(stTabFlagName)) {
						stTabFlagName += "x";
					}
					diTabFlags.Add(pvi, stTabFlagName);
					diTabFlagNames.Add(stTabFlagName, true);
				}
			}
			
			Dictionary<int, List<int>> diSubFrames = new Dictionary<int, List<int>>();
			Dictionary<int, int> diAncestors = new Dictionary<int, int>();
			foreach(IModuleInstance tl in toplevel) {
				CreateVisuHierarchy(args, tl, diFrameIndices, diSubFrames, diAncestors);
			}
			
			// The unique name may differ from AC_Visu_FB, which is why it is returned and used by
			// InstantiateVisuFB.
			string stFBName = ObjHelper.GetUniquePOUName(nProj, gdApp, "AC_Visu_FB");
			// Erzeuge Declaration und Implementation des FBs.
			{
				StringBuilder sbFBDecl = new StringBuilder();
				StringBuilder sbFBImpl = new StringBuilder();
				// The generated FB extends the base library's AC_Visu_Base, which is why
				// DoInternal needs that namespace.
				sbFBDecl.AppendFormat("FUNCTION_BLOCK {0} EXTENDS {1}.AC_Visu_Base\nVAR_OUTPUT\n", stFBName, stModuleBaseNamespace);
				foreach(KeyValuePair<PageVisuInf, string> de in diTabFlags) {
					sbFBDecl.AppendFormat("    {0} : BOOL := FALSE ;\n", de.Value);
				}
				sbFBDecl.Append("END_VAR\n");
				sbFBImpl.Append("SUPER^();\n");
				
				Guid gdPOU = ObjHelper.CreatePOU(args.ProjectHandle, gdApp, gdFolder, stFBName, sbFBDecl.ToString(), sbFBImpl.ToString(), false);
				cleanupActions.Add(new CleanupAddObject(args.ProjectHandle, gdPOU));
				
				// Erzeuge GetAncestor-Methode, die zum Frame-Index den Index des Vorfahren liefert, sonst -1
				CreateGetAncestor(args, gdPOU, diAncestors);
				CreateOnFrameIndexChanged(args, gdPOU, pageVisus, diSubFrames, diTabFlags, stModuleBaseNamespace);
				
				return stFBName;
			}
		}
		
		/// <summary>
		/// Generates GetAncestor(uiIdx), returning the frame index of the nearest ancestor page or
		/// -1. The child-to-ancestor map is inverted so each ancestor gets one CASE arm listing its
		/// children as ranges. Example: children 1, 2, 3 and 5 of frame 0 give "1..3, 5 :
		/// GetAncestor := 0 ;".
		/// </summary>
		private static void CreateGetAncestor(IGeneratorArgs args, Guid gdFB, IDictionary<int, int> diAncestors) {
			string stGetAncMethodDecl = "METHOD PROTECTED GetAncestor : INT\nVAR_INPUT\n\tuiIdx : UINT ;\nEND_VAR";
			StringBuilder sbGetAncMethodImpl = new StringBuilder();
			
			// Without ancestor relations the method returns -1 for every index.
			if (diAncestors.Count == 0) {
				sbGetAncMethodImpl.Append("GetAncestor := -1;\n");
			} else {
				Dictionary<int, List<int>> diAncestorsInv = new Dictionary<int, List<int>>();
				foreach(KeyValuePair<int, int> de in diAncestors) {
					GenH.Insert(diAncestorsInv, de.Value, de.Key);
				}
				sbGetAncMethodImpl.Append("CASE uiIdx OF\n");
				foreach(KeyValuePair<int, List<int>> de in diAncestorsInv) {
					List<Range> lstRD = ComputeRanges(de.Value);
					sbGetAncMethodImpl.AppendFormat("    {0} : GetAncestor := {1} ;\n", RangesToCaseGuard(lstRD), de.Key);
				}
				sbGetAncMethodImpl.Append("    ELSE\n        GetAncestor := -1 ;\nEND_CASE\n");
			}
			
			ObjHelper.CreatePOUMethod(args.ProjectHandle, gdFB, "GetAncestor", stGetAncMethodDecl, sbGetAncMethodImpl.ToString(), false);
		}
		
		/// <summary>
		/// Maps each range to a case label and joins the labels with ", ".
		/// </summary>
		private static string RangesToCaseGuard(IEnumerable<Range> ranges) {
			// Erzeuge (CASE-GUARD) eine Komma-Liste der Bereiche.
			return Fun.Foldl1<string>(Fun.Map<Range, string>(RangeToCaseGuard, "", ranges), GenH.Intersperse(", "));
		}
		
		/// <summary>
		/// Range is half-open, so a longer range prints End-1 as its last member for ST's inclusive
		/// ".." syntax. Example: [4, 7[ becomes 4..6, and [5, 6[ becomes 5.
		/// </summary>
		private static string RangeToCaseGuard(Range r) {
			if (r.Length == 1)
				return r.Begin.ToString(NumberFormatInfo.InvariantInfo);
			else
				return r.Begin.ToString(NumberFormatInfo.InvariantInfo) + ".." + (r.End - 1).ToString(NumberFormatInfo.InvariantInfo);
		}
		
		/// <summary>
		/// Sorts the values and merges runs of consecutive integers into half-open ranges. Example:
		/// {8, 1, 3, 2, 7, 5} sorts to 1,2,3,5,7,8 and gives [1,4[, [5,6[, [7,9[. Empty input gives
		/// an empty list, and a duplicate starts a range of its own, since equal neighbours are not
		/// n+1.
		/// </summary>
		private static List<Range> ComputeRanges(IEnumerable<int> xs) {
			IList<int> ns = Fun.Sorted<int>(xs);
			List<Range> ranges = new List<Range>();
			for(int i = 0, k = ns.Count; i != k;) {
				int j = i + 1;
				while (j != k && ns[j] == ns[j - 1] + 1)
					++j;
				ranges.Add(new Range(ns[i], ns[j - 1] + 1));
				i = j;
			}
			return ranges;
		}
		
		/// <summary>
		/// Generates OnFrameIndexChanged(uiIdx). A CASE sets stAddr to the instance path of the
		/// page at that index, or 'ERROR' for other indices. Then each tab flag is set to whether
		/// uiIdx lies within that tab's subtree of frames, so the flag is TRUE while that page or
		/// any page below it is shown.
		/// </summary>
		private static void CreateOnFrameIndexChanged(IGeneratorArgs args, Guid gdFB, IList<PageVisuInf> pageVisus, IDictionary<int, List<int>> diSubFrames, IDictionary<PageVisuInf, string> diTabFlags, string stModuleBaseNamespace) {
			string stOnFrameIdxChgMethodDecl = "METHOD PROTECTED OnFrameIndexChanged\nVAR_INPUT\n\tuiIdx : UINT ;\nEND_VAR";
			StringBuilder sbOnFrameIdxChgMethodImpl = new StringBuilder();
			                           			
			// Without page visus the CASE is left out, so stAddr is not assigned.
			if (pageVisus.Count != 0) {
				sbOnFrameIdxChgMethodImpl.Append("CASE uiIdx OF\n");
				foreach(PageVisuInf pvi in pageVisus) {
					sbOnFrameIdxChgMethodImpl.AppendFormat("    {0} : stAddr := {1}.GetInstancePath({2}) ;\n", pvi.FrameIndex, stModuleBaseNamespace, GenH.GetInstFBPath(args.Repository, pvi.Instance));
				}
				sbOnFrameIdxChgMethodImpl.Append("    ELSE\n        stAddr := 'ERROR' ;\nEND_CASE\n");
			}
			foreach(PageVisuInf pvi in Fun.Filter<PageVisuInf>(HasToplevelTab, pageVisus)) {
				// The list holds at least the tab's own index, since CreateVisuHierarchyRec puts
				// every page instance into its own list. Example: [0, 1, 2, 5] gives xTab :=
				// ((uiIdx >= 0 AND uiIdx < 3) OR uiIdx = 5) ;.
				List<Range> lstRD = ComputeRanges(diSubFrames[pvi.FrameIndex]);
				string stIfGuard = RangesToIfGuard("uiIdx", lstRD);
				sbOnFrameIdxChgMethodImpl.AppendFormat("{0} := ({1}) ;\n", diTabFlags[pvi], stIfGuard);
			}
			
			ObjHelper.CreatePOUMethod(args.ProjectHandle, gdFB, "OnFrameIndexChanged", stOnFrameIdxChgMethodDecl, sbOnFrameIdxChgMethodImpl.ToString(), false);
		}
		
		private static string RangesToIfGuard(string stVar, IEnumerable<Range> ranges) {
			return Fun.Foldl1<string>(Fun.Map<Range, string>(delegate(Range r) { return RangeToIfGuard(stVar, r); }, "", ranges), GenH.Intersperse(" OR "));
		}
		
		/// <summary>
		/// Half-open test: equality for a single value, otherwise uiIdx &gt;= Begin AND uiIdx &lt;
		/// End.
		/// </summary>
		private static string RangeToIfGuard(string stVar, Range r) {
			if (r.Length == 1)
				return stVar + " = " + r.Begin.ToString(NumberFormatInfo.InvariantInfo);
			else
				return "(" + stVar + " >= " + r.Begin.ToString(NumberFormatInfo.InvariantInfo)
					+ " AND " + stVar + " < " + r.End.ToString(NumberFormatInfo.InvariantInfo) + ")";
		}

		/// <summary>
		/// Starts the recursion for one toplevel instance with no ancestor.
		/// </summary>
		private static void CreateVisuHierarchy(IGeneratorArgs args, IModuleInstance tl, 
		                                        Dictionary<Guid, int> diFrameIndices, 
		                                        Dictionary<int, List<int>> diSubFrames, Dictionary<int, int> diAncestors) {
			CreateVisuHierarchyRec(args, null, tl, diFrameIndices, diSubFrames, diAncestors);
		}
		
		/// @param miAncestor Ist immer eine Instanz mit PageVisu oder null.
		private static List<Guid> CreateVisuHierarchyRec(IGeneratorArgs args, IModuleInstance miAncestor, 
		                                                 IModuleInstance mi, Dictionary<Guid, int> diFrameIndices, 
		                                                 Dictionary<int, List<int>> diSubFrames, 
		                                                 Dictionary<int, int> diAncestors) {
			// Returns the guids of all instances with a page visu in mi's subtree, mi first if it
			// has one. Each page instance's frame is recorded against its nearest strict page
			// ancestor; a page instance with a toplevel tab records every frame index in its
			// returned list. Example: A (page, tab, frame 0) -> B (no page) -> C (page, frame 1)
			// yields diAncestors {1: 0} and diSubFrames {0: [0, 1]}.
			IModule md = args.Repository.Find(mi.ModulePath);
			
			if (miAncestor != null && GenH.GetPageVisu(md, mi) != "") {
				// Both instances have frame indices, because CreateMissingPageVisus made an entry
				// for every instance with a page visu in the same trees.
				diAncestors.Add(diFrameIndices[mi.InstanceGuid], diFrameIndices[miAncestor.InstanceGuid]);
			}
			IModuleInstance miAnc = miAncestor;
			if (GenH.GetPageVisu(md, mi) != "") {
				miAnc = mi;
			}
			
			List<Guid> lstInstGuids = new List<Guid>();
			if (GenH.GetPageVisu(md, mi) != "") {
				lstInstGuids.Add(mi.InstanceGuid);
			}
			foreach(IModuleInstance miSub in GenH.Submodules(mi)) {
				List<Guid> lstSubInstGuids = CreateVisuHierarchyRec(args, miAnc, miSub, diFrameIndices, diSubFrames, diAncestors);
				lstInstGuids.AddRange(lstSubInstGuids);
			}
			
			if (GenH.VisuToplevelTab(md, mi) && GenH.GetPageVisu(md, mi) != "") {
				List<int> lstSubFrames = ListH.Create<int>(Fun.Map<Guid, int>(delegate(Guid gd) { return diFrameIndices[gd]; }, 0, lstInstGuids));
				diSubFrames.Add(diFrameIndices[mi.InstanceGuid], lstSubFrames);
			}
			
			return lstInstGuids;
		}
		
		/// Instanziiere zur FB-Declaration eine Arrayinstanz (GVL) sowie das Pointer-Array und den Pointer darauf.
		private static string InstantiateVisuFB(IGeneratorArgs args, GenVisuSettings settings, Guid gdApp, Guid gdFolder, List<ICleanupAction> cleanupActions,
		                                        string stFBName, string stFBArrayName, string stFBPtrArrayName, string stFBPtrArrayPtrName, string stModuleBaseNamespace) {
			// Creates GVL_Visu with the FB array (one instance per client), a dummy instance, a
			// pointer array and a pointer to that array's element 0, each declared through a
			// recorded action. The GVL is registered for cleanup.
			Guid gdGVL = GVLH.Create(
			              args.ProjectHandle, gdApp, gdFolder,
			              "GVL_Visu",
			              Fun.Tuple<string>(new string[0]),
			              new Pair<string, string>[0]);
			cleanupActions.Add(new CleanupAddObject(args.ProjectHandle, gdGVL));
			
			// Array of settings.MaxClients instances, indexed from 0 by the task program.
			string stFBArrayDecl = ExtST.GetArrayDecl(settings.MaxClients, stFBName);
			DeclareGlobal(args, gdGVL, stFBArrayName, stFBArrayDecl, "");
			DeclareGlobal(args, gdGVL, "AC_Visu_Dummy", stFBName, "");
			
			// Pointer array declared with bounds -1 and 129 as passed to ExtST.GetArrayDecl,
			// independent of the client count.
			string stFBPtrArrayDecl = ExtST.GetArrayDecl(-1, 129, "POINTER TO AC_Visu_FB");
			// Jeder Eintrag bekommt einen Wert: Instanz für gültige Clients, sonst Dummy.
			string stFBPtrArrayInit =
				"[" +
				Fun.Foldl1<string>(
					Fun.Map<int, string>(delegate(int i) { return 0 <= i && i < settings.MaxClients ?
				                     string.Format(NumberFormatInfo.InvariantInfo, "ADR({0}[{1}])", stFBArrayName, i) :
				                     "ADR(AC_Visu_Dummy)";
				                    }, "", Fun.SeqI(-1, 1, 129)),
					GenH.Intersperse(", "))
				+ "]";
			// The initializer walks Fun.SeqI(-1, 1, 129): indices 0 to MaxClients-1 point to their
			// FB instance, every other index to AC_Visu_Dummy. Example: MaxClients 2 starts
			// [ADR(AC_Visu_Dummy), ADR(g_aACVisu[0]), ADR(g_aACVisu[1]), ADR(AC_Visu_Dummy), …].
			DeclareGlobal(args, gdGVL, stFBPtrArrayName, stFBPtrArrayDecl, stFBPtrArrayInit);
			
			// g_paACVisuPtr is typed as pointer to pointer to the base type and points at element
			// 0, so page visus receive one uniform parameter regardless of the generated FB's
			// name.
			DeclareGlobal(args, gdGVL, stFBPtrArrayPtrName, "POINTER TO POINTER TO " + stModuleBaseNamespace + ".AC_Visu_Base", "ADR(" + stFBPtrArrayName + "[0])");
			
			// Dereferenced element of the pointer array for the current client, used in all
			// toplevel bindings.
			return(stFBPtrArrayName + "[" + CUR_VISU_IDX + "]^");
		}
		
		/// <summary>
		/// Declares a global through a recorded action so the declaration can be undone.
		/// </summary>
		private static void DeclareGlobal(IGeneratorArgs args, Guid gdGVL, string stName, string stType, string stInitVal, params string[] pragmas) {
			DoAndRecord(args.UndoManager, GVLH.DeclareGlobalAction(args.ProjectHandle, gdGVL, stName, stType, stInitVal, pragmas));
		}
		
		private static void UpdateToplevelTabs(IGeneratorArgs args, GenVisuSettings settings, IVisualElemCreatorFactory elf,
		                                       Guid gdApp, Guid gdVisu, IEnumerable<IModuleInstance> toplevel, IList<PageVisuInf> pageVisus, string stFBInstExp, IDictionary<PageVisuInf, string> diTabFlags, GenToplevelVisuMetaData oldToplevelMetaData, out GenToplevelVisuMetaData toplevelMetaData) {
			// Spacing, common width and start x come from the previous run's metadata, keeping the
			// layout stable across runs.
			int xStart = oldToplevelMetaData.XStart;
			int distTabs = oldToplevelMetaData.DistTabs;
			int commonWidthTabs = oldToplevelMetaData.CommonWidthTabs;
			bool wasHor = true;
			
			// Hole (Bezugs-)Template
			List<IVisualElem10> liToplevelTabs = new List<IVisualElem10>();
			{
				IVisualObject objVisu = OH.Resolve<IVisualObject>(args.ProjectHandle, gdVisu);
				IVisualElem10 veMin = null;
				// The reference ends up as the old tab still present with the greatest Top, and
				// among equal Tops the greatest Left, i.e. the last tab in reading order; new tabs
				// are laid out after it.
				foreach(IVisualElem10 ve in Fun.Filter<IVisualElem10>(delegate(IVisualElem10 ve_) { return ve_!=null; },
				                                                      Fun.Map<string, IVisualElem10>(delegate(string tabName) { return VisuH.FindElemByName(objVisu, tabName); }, oldToplevelMetaData.ToplevelTabs))) {
					if (veMin==null) veMin = ve;
					Rectangle reRun = VisuH.Rectangle(ve);
					Rectangle reMin = VisuH.Rectangle(veMin);
					if (reRun.Top>reMin.Top || (reRun.Top==reMin.Top && reRun.Left>=reMin.Left)) {
						veMin = ve;
					}
				}
				// No old tab survives: fall back to Tab_Template_1 of the template. It belongs to
				// another object, so AlignTabs* starts at its position instead of after it.
				if (veMin==null) {
					IVisualObject voTemplate = FindToplevelTemplate(args, settings, gdApp);
					veMin = VisuH.FindElemByName(voTemplate, TOPLEVEL_TAB_1_NAME);
				}
				// The direction is taken from the old metadata, not recomputed from the template.
				if (oldToplevelMetaData.HorizontalTabs) {
					liToplevelTabs = AlignTabsH(args, settings, elf, gdVisu, veMin, null, pageVisus, stFBInstExp, diTabFlags, ref distTabs, ref xStart, oldToplevelMetaData);
					wasHor = true;
				} else {
					liToplevelTabs = AlignTabsV(args, settings, elf, gdVisu, veMin, null, pageVisus, stFBInstExp, diTabFlags, ref commonWidthTabs, ref distTabs, oldToplevelMetaData);
					wasHor = false;
				}
				
				objVisu = OH.Resolve<IVisualObject>(args.ProjectHandle, gdVisu);
				IVisualElem veFrame = VisuH.FindElemByName(objVisu, "Frame");
				// A frame shrunk to zero width or height by EnlargeTabspace* leaves no room for
				// pages, which aborts generation.
				if (HasEmptyArea(veFrame)) {
					throw new GeneratorException(Strings.Gen_Visu_TooManyTabs, new LoggerPosObject(args.ProjectHandle, gdVisu, -1L, 0));
				}
				// New tabs are inserted one after another from the reference element's index, or
				// from the last index when the reference is no longer in the list.
				int idx = objVisu.VisualElemList.FindElement(veMin);
				if (idx==-1) idx = objVisu.VisualElemList.Count - 1;
				var toplevelTabs = new List<string>();
				foreach(IVisualElem10 ve_New in liToplevelTabs) {
					InsertElem(args, gdVisu, ve_New, idx);
					idx++;
					toplevelTabs.Add(ve_New.InstanceName);
				}
				// Old tabs whose names are not among the new ones are removed; each lookup uses a
				// freshly resolved object because every removal changes the element list.
				foreach(string oldTab in Fun.Filter<string>(delegate(string stOld) { return !toplevelTabs.Contains(stOld); }, oldToplevelMetaData.ToplevelTabs)) {
					objVisu = OH.Resolve<IVisualObject>(args.ProjectHandle, gdVisu);
					IVisualElem10 veRm = VisuH.FindElemByName(objVisu, oldTab);
					if (veRm!=null) {
						RemoveElem(args, gdVisu, veRm);
					}
				}
				// The stored tab names are the ones inserted in this run, so the next update
				// compares against them.
				toplevelMetaData = new GenToplevelVisuMetaData(toplevelTabs, distTabs, commonWidthTabs, xStart, wasHor);
			}
		}
		
		/// <summary>
		/// First build of the tab bar on a fresh copy of the template. The two template tabs give
		/// direction, spacing and start; generated tabs are inserted in order at Tab_Template_1's
		/// index, and both templates are removed afterwards. The metadata records names, spacing,
		/// width, start and direction for later updates.
		/// </summary>
		private static void CreateToplevelTabs(IGeneratorArgs args, GenVisuSettings settings, IVisualElemCreatorFactory elf, Guid gdVisu, int idxTabTemplate1, int idxTabTemplate2, IEnumerable<IModuleInstance> toplevel, IList<PageVisuInf> pageVisus, string stFBInstExp, IDictionary<PageVisuInf, string> diTabFlags, out GenToplevelVisuMetaData toplevelMetaData) {
			// Erzeuge die Tableiste im Toplevel aus den Page-Visus mit Toplevel-Tab, eingefügt wird an der Stelle des Templates.
			List<IVisualElem10> liToplevelTabs = null;
			
			IVisualObject objToplevel = OH.Resolve<IVisualObject>(args.ProjectHandle, gdVisu);
			IVisualElem10 veTabTemplate1 = (IVisualElem10) objToplevel.VisualElemList[idxTabTemplate1];
			IVisualElem10 veTabTemplate2 = (IVisualElem10) objToplevel.VisualElemList[idxTabTemplate2];
			int xStart = 0, distTabs = 0, commonWidthTabs = 0;
			bool wasHor = true;
			if (AlignTabsHorizontally(veTabTemplate1, veTabTemplate2)) {
				liToplevelTabs = AlignTabsH(args, settings, elf, gdVisu, veTabTemplate1, veTabTemplate2, pageVisus, stFBInstExp, diTabFlags, ref distTabs, ref xStart, null);
				wasHor = true;
			} else {
				liToplevelTabs = AlignTabsV(args, settings, elf, gdVisu, veTabTemplate1, veTabTemplate2, pageVisus, stFBInstExp, diTabFlags, ref commonWidthTabs, ref distTabs, null);
				wasHor = false;
			}
			
			// Read from the object resolved before layout; a shrink applied by EnlargeTabspace*
			// shows in that reference only if the element is updated in place.
			IVisualElem veFrame = VisuH.FindElemByName(objToplevel, "Frame");
			if (HasEmptyArea(veFrame)) {
				throw new GeneratorException(Strings.Gen_Visu_TooManyTabs, new LoggerPosObject(args.ProjectHandle, gdVisu, -1L, 0));
			}

			int idxTab = idxTabTemplate1; // Der Index, an dem eingefügt wird
			IList<string> toplevelTabs = new List<string>();
			foreach(IVisualElem10 ve_New in liToplevelTabs) {
				InsertElem(args, gdVisu, ve_New, idxTab);
				toplevelTabs.Add(ve_New.InstanceName);
				idxTab++;
			}
			toplevelMetaData = new GenToplevelVisuMetaData(toplevelTabs, distTabs, commonWidthTabs, xStart, wasHor);
			// Templates go last, after the generated tabs were inserted at the first template's
			// index.
			RemoveElem(args, gdVisu, veTabTemplate1);
			RemoveElem(args, gdVisu, veTabTemplate2);
		}

		/// <summary>
		/// Removal through a recorded action.
		/// </summary>
		private static void RemoveElem(IGeneratorArgs args, Guid gdVisu, IVisualElem10 ve) {
			DoAndRecord(args.UndoManager, VisuH.RemoveElementAction(args.ProjectHandle, gdVisu, ve.Id));
		}
		
		/// <summary>
		/// Insertion through a recorded action.
		/// </summary>
		private static void InsertElem(IGeneratorArgs args, Guid gdVisu, IVisualElem10 veNew, int idx) {
			DoAndRecord(args.UndoManager, InsertElemAction(args.ProjectHandle, gdVisu, veNew, idx));
		}

		/// <summary>
		/// Redo inserts veNew at idx under a new guid and refreshes its position; undo removes
		/// whatever element sits at idx at that moment.
		/// </summary>
		private static IUndoableAction InsertElemAction(int nProj, Guid gdVisu, IVisualElem10 veNew, int idx) {
			return new GenericObjAction<IVisualObject>(nProj, gdVisu,
			                                           delegate (IVisualObject vo) {
			                                           	VisuH.InsertElement(vo, veNew, Guid.NewGuid(), idx);
			                                           	veNew.Update(VisualUpdateFlags.cPosition);
			                                           },
			                                           delegate (IVisualObject vo) {
			                                           	vo.VisualElemList.Remove(vo.VisualElemList[idx]);
			                                           },
			                                           "Insert visu element",
			                                           "Remove visu element");
		}

		/// <summary>
		/// Lays tabs left to right from the reference tab, each as wide as its text and separated
		/// by iDist, wrapping to a new row of the same height at the page width. Tabs that existed
		/// in the old run keep their rectangle and text but get fresh bindings. Returns the new
		/// elements without inserting them; only the vertical enlargement is applied here.
		/// </summary>
		private static List<IVisualElem10> AlignTabsH(IGeneratorArgs args, GenVisuSettings settings, IVisualElemCreatorFactory elf, Guid gdVisu, IVisualElem veTabTemplate1, IVisualElem veTabTemplate2, IList<PageVisuInf> pageVisus, string stFBInstExp, IDictionary<PageVisuInf, string> diTabFlags, 
		                                              ref int iDist, ref int iXStart, GenToplevelVisuMetaData oldToplevelMetaData) {
			IInputActionCreatorFactory inf = VisuH.InputFactory();
			IVisualObject objTL = OH.Resolve<IVisualObject>(args.ProjectHandle, gdVisu);
			
			Rectangle reT1 = VisuH.Rectangle(veTabTemplate1); // Im Designer: Absolut
			int xStart = reT1.Left;
			int x = xStart;
			int y = reT1.Top;
			List<IVisualElem10> liTabs = new List<IVisualElem10>();
			System.Collections.ArrayList font = VisuH.GetFont(veTabTemplate1);
			
			// First build: the spacing is the gap between the template tabs (reT2.Left -
			// reT1.Right), and the start x is the first template's left edge.
			if (oldToplevelMetaData==null) {
				Rectangle reT2 = VisuH.Rectangle(veTabTemplate2);
				iDist = reT2.Left - reT1.Right;
				iXStart = reT1.Left;
			} else {
				iDist = oldToplevelMetaData.DistTabs;
				if (gdVisu.Equals(veTabTemplate1.OwningObjectGuid)) {
					// Bezugstab liegt in der Visu selbst: hinter ihm weitermachen.
					x = x + reT1.Width + iDist;
				}
			}		
			foreach(PageVisuInf pvi in Fun.Filter<PageVisuInf>(HasToplevelTab, pageVisus)) {
				string stTabName = GetTabName(pvi);
				// An existing tab is duplicated from itself and the old element removed right
				// away, so the result holds only fresh elements to insert; objTL is resolved again
				// because the removal changed it.
				if (oldToplevelMetaData!=null && (oldToplevelMetaData.ToplevelTabs.Contains("Tab_"+stTabName))) {
					// Vorhandenen Tab anpassen, Position und Text bleiben erhalten.
					IVisualElem10 veTab = VisuH.FindElemByName(objTL, "Tab_"+stTabName);
					if (veTab!=null) {
						IVisualElem10 veModify = CreateTab(args, elf, inf, veTab, stFBInstExp, pvi, diTabFlags, VisuH.Rectangle(veTab), veTab.InstanceName, veTab.Text);
						RemoveElem(args, gdVisu, veTab);
						objTL = OH.Resolve<IVisualObject>(args.ProjectHandle, gdVisu);
						liTabs.Add(veModify);
						continue;
					}
				}
				// Example with reT1.Left 10, iDist 5, page width 200 and text widths of 80: the
				// first tab goes to x 10 (next 95), the second to 95 (next 180); the third would
				// end at 265, so it wraps to x 10 on the next row.
				int textWidth = VisuH.ComputeTextWidthInPixels(stTabName, font);
				int xOld = x;
				x = xOld + textWidth + iDist;
				// A tab that overflows even at the start of the first row can never be placed.
				if (x>=settings.PageWidth && xOld == reT1.Left) {
					string stMsg = string.Format(Strings.Gen_Visu_TabNameTooLong_1, stTabName);
					throw new GeneratorException(stMsg, LP(pvi.Instance));
				}
				// The wrapped row restarts at the first template's left edge, or at the stored
				// start on updates; if even that does not fit, a first build starts the row at x
				// 0.
				if (x>=settings.PageWidth) {
					if (reT1.Left+textWidth+iDist<settings.PageWidth) {
						xOld = oldToplevelMetaData==null?reT1.Left:oldToplevelMetaData.XStart;
					} else {
						xOld = oldToplevelMetaData==null?0:oldToplevelMetaData.XStart;
					}
					x = xOld+textWidth+iDist;
					y += reT1.Height;
				}
				IVisualElem10 veNew = CreateTab(args, elf, inf, veTabTemplate1, stFBInstExp, pvi, diTabFlags, new Rectangle(xOld, y, textWidth, reT1.Height), "Tab_"+stTabName, stTabName);
				liTabs.Add(veNew);
			}
			// deltaY is the height from the first row's top to the bottom of the last row;
			// whatever exceeds the free space below the tab start is made up by moving elements
			// and shrinking the frame.
			int yAva = ComputeAvailableVSpace(objTL, reT1);
			int deltaY = y + reT1.Height - reT1.Top;
			int missingVSpace = deltaY - yAva;
			if (missingVSpace>0) {
				EnlargeTabspaceVertically(args, gdVisu, reT1, missingVSpace, MIN_BORDER, liTabs);
			}
			return liTabs;
		}
		
		/// <summary>
		/// Stacks tabs top to bottom with a common width, separated by iDist. A first build takes
		/// the largest text width of all tab names, updates reuse the stored width. A new tab whose
		/// bottom would pass the page height aborts generation, and a common width beyond the free
		/// horizontal space moves elements and narrows the frame.
		/// </summary>
		private static List<IVisualElem10> AlignTabsV(IGeneratorArgs args, GenVisuSettings settings, IVisualElemCreatorFactory elf, Guid gdVisu, IVisualElem veTabTemplate1, IVisualElem veTabTemplate2, IList<PageVisuInf> pageVisus, string stFBInstExp, IDictionary<PageVisuInf, string> diTabFlags, 
		                                              ref int iCommonWidth, ref int iDist, GenToplevelVisuMetaData oldToplevelMetaData) {
			IInputActionCreatorFactory inf = VisuH.InputFactory();
			IVisualObject objTL = OH.Resolve<IVisualObject>(args.ProjectHandle, gdVisu);
			
			Rectangle reT1 = VisuH.Rectangle(veTabTemplate1); // Im Designer: Absolut
			int x = reT1.Left;
			int y = reT1.Top;
			List<IVisualElem10> liTabs = new List<IVisualElem10>();
			System.Collections.ArrayList font = VisuH.GetFont(veTabTemplate1);
	
			if (oldToplevelMetaData==null) {
				Rectangle reT2 = VisuH.Rectangle(veTabTemplate2);
				// Gap between the two template tabs: reT2.Top - reT1.Bottom.
				iDist = reT2.Top - reT1.Bottom;
				iCommonWidth = 0;
				foreach(PageVisuInf pvi in Fun.Filter<PageVisuInf>(HasToplevelTab, pageVisus)) {
					string stTabName = GetTabName(pvi);
					int textWidth = VisuH.ComputeTextWidthInPixels(stTabName, font);
					iCommonWidth = Math.Max(iCommonWidth, textWidth);
				}
			} else {
				iDist = oldToplevelMetaData.DistTabs;
				iCommonWidth = oldToplevelMetaData.CommonWidthTabs;
				if (gdVisu.Equals(veTabTemplate1.OwningObjectGuid)) {
					// Bezugstab liegt in der Visu selbst: darunter weitermachen.
					y = y + reT1.Height + iDist;
				}
			}
			
			foreach(PageVisuInf pvi in Fun.Filter<PageVisuInf>(HasToplevelTab, pageVisus)) {
				string stTabName = GetTabName(pvi);
				if (oldToplevelMetaData!=null && (oldToplevelMetaData.ToplevelTabs.Contains("Tab_"+stTabName))) {
					// Vorhandenen Tab anpassen, Position und Text bleiben erhalten.
					IVisualElem10 veTab = VisuH.FindElemByName(objTL, "Tab_"+stTabName);
					if (veTab!=null) {
						IVisualElem10 veModify = CreateTab(args, elf, inf, veTab, stFBInstExp, pvi, diTabFlags, VisuH.Rectangle(veTab), veTab.InstanceName, veTab.Text);
						RemoveElem(args, gdVisu, veTab);
						objTL = OH.Resolve<IVisualObject>(args.ProjectHandle, gdVisu);
						liTabs.Add(veModify);
						continue;
					}
				}
				if (y+reT1.Height>settings.PageHeight) {
					throw new GeneratorException(Strings.Gen_Visu_TooManyTabsV, LP(pvi.Instance));
				}
				IVisualElem10 veNew = CreateTab(args, elf, inf, veTabTemplate1, stFBInstExp, pvi, diTabFlags, new Rectangle(x, y, iCommonWidth, reT1.Height), "Tab_"+stTabName, stTabName);
				liTabs.Add(veNew);
				// Each tab advances y by its height plus the gap; reused tabs do not advance it.
				y = y + reT1.Height + iDist;
			}
			int xAva = ComputeAvailableHSpace(objTL, reT1);
			int deltaX = iCommonWidth;
			int missingHSpace = deltaX - xAva;
			if (missingHSpace>0) {
				EnlargeTabspaceHorizontally(args, gdVisu, reT1, missingHSpace, MIN_BORDER, liTabs);
			}
			return liTabs;
		}
		
		/// <summary>
		/// Null counts as non-empty, so a missing frame does not raise the too-many-tabs error
		/// here.
		/// </summary>
		private static bool HasEmptyArea(IVisualElem ve) {
			if(ve == null) return false;
			Rectangle r = VisuH.Rectangle(ve);
			return r.Width == 0 || r.Height == 0;
		}

		/// <summary>
		/// Makes room for extra tab rows. With tabs above the frame, each element in the band from
		/// the tab bar's bottom to the frame's top (one pixel of tolerance, reaching right of the
		/// tab's left edge) moves down by the missing space plus iMinBorder, and the frame's top
		/// moves down as much. With tabs below, the elements between frame and tabs and the tabs
		/// themselves move up, and the frame loses that height.
		/// </summary>
		private static void EnlargeTabspaceVertically(IGeneratorArgs args, Guid gdVisu, Rectangle reT1, int iMissingVSpace, int iMinBorder, List<IVisualElem10> tabs) {
			// Verschiebe alle Elemente zwischen Tableiste und Frame und verkleinere das Frame entsprechend.
			IVisualObject objTL = OH.Resolve<IVisualObject>(args.ProjectHandle, gdVisu);
			IVisualElem10 veFrame = VisuH.FindElemByName(objTL, "Frame");
			// Without a frame nothing is moved.
			if (veFrame==null) return;
			Rectangle reF = VisuH.Rectangle(veFrame);
			
			if (IsAbove(reT1, reF)) {
				for(int i=0; i<objTL.VisualElemList.Count; ++i) {
					IVisualElem10 veAloc = (IVisualElem10) objTL.VisualElemList[i];
					Rectangle reALoc = VisuH.Rectangle(veAloc);
					if( reALoc.Right  >=  reT1.Left &&
					    reALoc.Top + 1  >=  reT1.Bottom &&
					    reALoc.Bottom  <=  reF.Top + 1
					   ) {
						OffsetElem(args, gdVisu, veAloc.Id, 0, iMissingVSpace + iMinBorder);
					}
				}
				Rectangle reFLoc = reF;
				// The shift is capped at the frame's height so it never turns negative. Example:
				// frame (0,40,800,560), missing 12, border 6: the frame becomes (0,58,800,542).
				int shift = Math.Min(reFLoc.Height, iMissingVSpace + iMinBorder);
				reFLoc.Y += shift;
				reFLoc.Height -= shift;
				SetElemRect(args, gdVisu, veFrame.Id, reFLoc);
			} else if (IsBelow(reT1, reF)) {
				for(int i=0; i<objTL.VisualElemList.Count; ++i) {
					IVisualElem10 veALoc = (IVisualElem10) objTL.VisualElemList[i];
					Rectangle reALoc = VisuH.Rectangle(veALoc);
					if( reALoc.Right  >=  reT1.Left &&
					    reALoc.Bottom  <=  reT1.Bottom &&
					    reALoc.Top  >=  reF.Bottom
					   ) {
						OffsetElem(args, gdVisu, veALoc.Id, 0, -iMissingVSpace);
					}
				}
				// The new tabs are moved too, because they were created at positions below the
				// frame's old bottom edge.
				foreach(IVisualElem10 ve in tabs) {
					OffsetElem(args, gdVisu, ve.Id, 0, -iMissingVSpace);
				}
				Rectangle reFLoc = reF;
				reFLoc.Height -= Math.Min(reFLoc.Height, iMissingVSpace);
				SetElemRect(args, gdVisu, veFrame.Id, reFLoc);
			}
		}
		
		/// <summary>
		/// Counterpart for vertical tab bars. With tabs left of the frame, elements between them
		/// shift right by the missing width plus iMinBorder and the frame's left edge follows; with
		/// tabs to its right, those elements and the tabs shift left and the frame narrows. The
		/// shift is capped at the frame's width.
		/// </summary>
		private static void EnlargeTabspaceHorizontally(IGeneratorArgs args, Guid gdVisu, Rectangle reT1, int iMissingHSpace, int iMinBorder, List<IVisualElem10> tabs) {
			IVisualObject objTL = OH.Resolve<IVisualObject>(args.ProjectHandle, gdVisu);
			IVisualElem10 veFrame = VisuH.FindElemByName(objTL, "Frame");
			Rectangle reF = VisuH.Rectangle(veFrame);
			
			if (IsToTheLeftOf(reT1, reF)) {
				for(int i=0; i<objTL.VisualElemList.Count; ++i) {
					IVisualElem10 veAloc = (IVisualElem10) objTL.VisualElemList[i];
					Rectangle reALoc = VisuH.Rectangle(veAloc);
					if( reALoc.Bottom  >=  reT1.Top &&
					    reALoc.Left + 1  >=  reT1.Right &&
					    reALoc.Right  <=  reF.Left + 1
					   ) {
						OffsetElem(args, gdVisu, veAloc.Id, iMissingHSpace + iMinBorder, 0);
					}
				}
				Rectangle reFLoc = reF;
				int shift = Math.Min(reFLoc.Width, iMissingHSpace + iMinBorder);
				reFLoc.X += shift;
				reFLoc.Width -= shift;
				SetElemRect(args, gdVisu, veFrame.Id, reFLoc);
			} else if (IsToTheRightOf(reT1, reF)) {
				for(int i=0; i<objTL.VisualElemList.Count; ++i) {
					IVisualElem10 veALoc = (IVisualElem10) objTL.VisualElemList[i];
					Rectangle reALoc = VisuH.Rectangle(veALoc);
					if( reALoc.Bottom  >=  reT1.Top &&
					    reALoc.Right  <=  reT1.Right &&
					    reALoc.Left  >=  reF.Right
					   ) {
						OffsetElem(args, gdVisu, veALoc.Id, -iMissingHSpace, 0);
					}
				}
				foreach(IVisualElem10 ve in tabs) {
					OffsetElem(args, gdVisu, ve.Id, -iMissingHSpace, 0);
				}
				Rectangle reFLoc = reF;
				reFLoc.Width -= Math.Min(reFLoc.Width, iMissingHSpace);
				SetElemRect(args, gdVisu, veFrame.Id, reFLoc);
			}
		}
		/// <summary>
		/// Offset through a recorded action.
		/// </summary>
		private static void OffsetElem(IGeneratorArgs args, Guid gdVisu, int iElemId, int xOffset, int yOffset) {
			DoAndRecord(args.UndoManager, OffsetElemAction(args.ProjectHandle, gdVisu, iElemId, xOffset, yOffset));
		}

		/// <summary>
		/// Undo applies the negated offsets.
		/// </summary>
		private static IUndoableAction OffsetElemAction(int nProj, Guid gdVisu, int iElemId, int xOffset, int yOffset) {
			return new GenericObjAction<IVisualObject>(nProj, gdVisu,
			                                           delegate (IVisualObject vo) {
			                                           	VisuH.OffsetElem(vo, iElemId, xOffset, yOffset);
			                                           },
			                                           delegate (IVisualObject vo) {
			                                           	VisuH.OffsetElem(vo, iElemId, -xOffset, -yOffset);
			                                           },
			                                           "Offset element",
			                                           "Offset element");
		}
		
		/// <summary>
		/// Rectangle change through a recorded action.
		/// </summary>
		private static void SetElemRect(IGeneratorArgs args, Guid gdVisu, int iElemId, Rectangle re) {
			DoAndRecord(args.UndoManager, SetElemRectAction(args.ProjectHandle, gdVisu, iElemId, re));
		}
		
		/// <summary>
		/// The element's current rectangle is captured when the action is built, so undo restores
		/// the state before it.
		/// </summary>
		private static IUndoableAction SetElemRectAction(int nProj, Guid gdVisu, int iElemId, Rectangle re) {
			IVisualObject vo = OH.Resolve<IVisualObject>(nProj, gdVisu);
			IVisualElem ve = VisuH.FindElemById(vo, iElemId);
			Rectangle reOrig = VisuH.Rectangle(ve);
			return new GenericObjAction<IVisualObject>(nProj, gdVisu,
			                                           delegate (IVisualObject vo_) {
			                                           	VisuH.SetRectangle(vo_, iElemId, re);
			                                           },
			                                           delegate (IVisualObject vo_) {
			                                           	VisuH.SetRectangle(vo_, iElemId, reOrig);
			                                           },
			                                           "Set element rectangle",
			                                           "Reset element rectangle");
		}
		
		/// <summary>
		/// Free height below the tab start: begins with the distance from the tab's top to the
		/// visu's bottom and takes the minimum over every element that starts at or below the tab's
		/// bottom and reaches right of the tab's left edge. Example: visu height 600, tab from 10
		/// to 30, frame top 40 gives min(590, 30) = 30.
		/// </summary>
		private static int ComputeAvailableVSpace(IVisualObject voToplevel, Rectangle reT1) {
			Size szToplevel = voToplevel.Size;
			int yAva = szToplevel.Height - reT1.Top;
			foreach(IVisualElem ve in voToplevel.VisualElemList) {
				Rectangle re = VisuH.Rectangle(ve);
				if(re.Right>=reT1.Left && re.Top>=reT1.Bottom) {
					yAva = Math.Min(yAva, re.Top - reT1.Top);
				}
			}
			return yAva;
		}
		
		/// <summary>
		/// Horizontal analogue: width from the tab's left edge to the visu's right edge, limited by
		/// any element that starts at or right of the tab's right edge and reaches down to the
		/// tab's top.
		/// </summary>
		private static int ComputeAvailableHSpace(IVisualObject voToplevel, Rectangle reT1) {
			Size szToplevel = voToplevel.Size;
			int xAva = szToplevel.Width - reT1.Left;
			foreach(IVisualElem ve in voToplevel.VisualElemList) {
				Rectangle re = VisuH.Rectangle(ve);
				if(re.Bottom>=reT1.Top && re.Left>=reT1.Right) {
					xAva = Math.Min(xAva, re.Left - reT1.Left);
				}
			}
			return xAva;
		}

		/// <summary>
		/// Caption of a new tab; the element is named Tab_ plus this string, which is how updates
		/// find it again.
		/// </summary>
		private static string GetTabName(PageVisuInf pvi) {
			return GenH.GetInstancePath(pvi.Instance).ToString();
		}
		
		/// <summary>
		/// Builds one tab as a configured duplicate of veTabTemplate at rectangle rr; the element
		/// is returned, not inserted. The rectangle, text and animated-colour creator casts are
		/// required and throw for other element types; button and frame support are optional.
		/// </summary>
		private static IVisualElem10 CreateTab(IGeneratorArgs args, IVisualElemCreatorFactory elf, 
		                                       IInputActionCreatorFactory inf, 
		                                       IVisualElem veTabTemplate, string stFBInstExp, PageVisuInf pvi, 
		                                       IDictionary<PageVisuInf, string> diTabFlags, Rectangle rr, string stTabName, string stText) {
			// Clearing VisualElementInputActions with an empty table drops the actions copied from
			// the template or old tab, so the only input action is the frame-index one added
			// below.
			IVisualElem ve = veTabTemplate.Duplicate();
			((IArchivable) ve).SetSerializableValue("VisualElementInputActions", new Hashtable());
			IVisualElemCreator cr = VisuH.Creator(elf, ve);
			
			IRectangularElementCreator rectCr = (IRectangularElementCreator) cr;
			ITextElementCreator        textCr = (ITextElementCreator)        cr;
			IAnimatedColoredElementCreator animatedCr = (IAnimatedColoredElementCreator) cr;
			IButtonCreator             crButt = cr as IButtonCreator;
			IFrameCreator2              crFrame = cr as IFrameCreator2;

			rectCr.Position = rr;
			// Center is recomputed from rr so the element's rotation centre follows the new
			// position.
			rectCr.Center = Center(rr);
			textCr.Text = stText;
			// The flag is TRUE while a page of this tab's subtree is shown. A frame-type tab
			// switches its contained visu by BOOL_TO_INT of the flag; other tabs use the flag as
			// colour toggle, and buttons also as pressed state.
			string stTabFlag = stFBInstExp+"."+diTabFlags[pvi];
			if (crFrame!=null) {
				crFrame.SwitchFrameVariable = string.Format("BOOL_TO_INT({0})", stTabFlag);
			} else {
				animatedCr.ToggleColorExpression = stTabFlag;
			}
			if (crButt!=null) {
				crButt.ButtonStateExpression = stTabFlag;
			}
			
			// Mouse down writes this page's frame index into the FB's uiFrameIdx.
			IInputActionCreator acChgFrameIdx = VisuH.SetVariableInputAction(inf, stFBInstExp+".uiFrameIdx", pvi.FrameIndex.ToString(NumberFormatInfo.InvariantInfo));
			VisuH.AddMouseDownAction(cr, acChgFrameIdx);
			
			return VisuH.CreateElement(cr, stTabName);
		}
		
		private static bool HasToplevelTab(PageVisuInf pvi) {
			return pvi.ToplevelTab;
		}
		
		/// <summary>
		/// For each page, gathers the embedded anchors filed under its instance (an empty tuple
		/// when none) and updates the page; returns one metadata record per page in page order.
		/// </summary>
		private static List<GenVisuPageMetaData> UpdatePageVisus(IGeneratorArgs args, IVisualElemCreatorFactory elf, Guid gdApp, string stFBVisuArrayName, Size sizePageFrame,
		                                                         GenVisuAppMetaData appMetaDataOld, List<ICleanupAction> cleanupActions, List<PageVisuInf> pageVisus,
		                                                         IDictionary<Guid, List<EmbeddedVisuAnchor>> embeddedVisus) {
			List<GenVisuPageMetaData> result = new List<GenVisuPageMetaData>();
			foreach(PageVisuInf pvi in pageVisus) {
				IEnumerable<EmbeddedVisuAnchor> evas = Fun.Tuple<EmbeddedVisuAnchor>(new EmbeddedVisuAnchor[0]);
				if (embeddedVisus.ContainsKey(pvi.Instance.InstanceGuid)) {
					evas = embeddedVisus[pvi.Instance.InstanceGuid];
				}
				GenVisuPageMetaData pageOld = FindPageMetaData(appMetaDataOld, pvi.Instance.InstanceGuid);
				GenVisuPageMetaData pageNew = UpdatePageVisu(args, gdApp, elf, pvi.Instance, pvi.VisuGuid, stFBVisuArrayName, sizePageFrame, pageVisus, evas, pageOld);
				result.Add(pageNew);
			}
			return result;
		}
		
		private static GenVisuPageMetaData UpdatePageVisu(IGeneratorArgs args, Guid gdApp, IVisualElemCreatorFactory elf, IModuleInstance mi, 
		                                                  Guid gdVisuPage, string stFBVisuPtrArrayName, Size sizePageFrame, IList<PageVisuInf> pageVisus, 
		                                                  IEnumerable<EmbeddedVisuAnchor> embeddedVisus, GenVisuPageMetaData pageOld) {
			// Places the module's page visu frame on the generated page, then creates or updates
			// the embedded frames, then deletes frames listed in the old metadata whose anchor no
			// longer exists, unless this run reused the id or the element is already gone.
			int nProj = args.ProjectHandle;
			
			// Put Frame on VisuPage.
			IVisualElem10 frame = UpdatePageFrame(args, gdApp, elf, mi, gdVisuPage, sizePageFrame, pageOld);

			// Erzeuge die Frames der eingebetteten Visus und verdrahte sie.
			List<EmbVisuId> embVisuIds = UpdateEmbeddedFrames(args, gdApp, elf, mi, gdVisuPage, stFBVisuPtrArrayName, pageVisus, embeddedVisus, pageOld);
			
			// Entferne alte Frames, falls sie existieren
			if (pageOld!=null) {
				foreach(EmbVisuId evi in pageOld.EmbeddedFrameIds) {
					if (!Fun.Exists<EmbeddedVisuAnchor>(embeddedVisus, LinkEquals(evi))) {
						int iFrameId = evi.FrameId;
						if (!FrameExists(embVisuIds, iFrameId) && VisuH.ElemExists(nProj, gdVisuPage, iFrameId)) {
							DoAndRecord(args.UndoManager, VisuH.RemoveElementAction(nProj, gdVisuPage, iFrameId));
						}
					}
				}
			}
			
			// The page record stores the visu's current name, which the next run uses for reuse
			// and deletion.
			return new GenVisuPageMetaData(mi.InstanceGuid, OH.GetObjName(nProj, gdVisuPage), frame.Id, embVisuIds);
		}
		
		/// <summary>
		/// Matches an old frame record to an anchor by source instance guid and link id; the visu
		/// name is not compared.
		/// </summary>
		private static Fun1<EmbeddedVisuAnchor, bool> LinkEquals(EmbVisuId evi) {
			return delegate (EmbeddedVisuAnchor eva) { return evi.SrcModuleInstanceGuid == eva.miEmbedded.InstanceGuid && evi.LinkId == eva.uiLinkId; };
		}
		
		/// Erstelle alle Frames neu und ersetze darin befindliche alte Frames.
		private static List<EmbVisuId> UpdateEmbeddedFrames(IGeneratorArgs args, Guid gdApp, IVisualElemCreatorFactory elf, 
		                                                    IModuleInstance mi, Guid gdVisuPage, 
		                                                    string stFBVisuPtrArrayName, IList<PageVisuInf> pageVisus, 
		                                                    IEnumerable<EmbeddedVisuAnchor> embeddedVisus, GenVisuPageMetaData pageOld) {
			
			// All adds and replacements are merged into one action and executed once at the end,
			// so ids of new frames can only be read afterwards through their guids. An old frame
			// is reused when the old metadata has a record for the same instance and link, its id
			// is not yet claimed in this run and the element still exists. New frames take the
			// geometry of a matching placeholder, otherwise a flow position.
			List<EmbVisuId> newEmbVisuIds = new List<EmbVisuId>();
			List<Pair<EmbeddedVisuAnchor,Guid>> frameIds = new List<Pair<EmbeddedVisuAnchor,Guid>>();
			IUndoableAction action = null;
			
			// Platzhalter an Slots suchen und merken
			IMetaObjectStub mosVisuTemplate;
			IDictionary<IModuleInstance, int> diPlaceholders = LocatePlaceholderElems(args.Repository, mi, out mosVisuTemplate);
			Size szFrame = VisuH.GetVisuSize(args.ProjectHandle, gdVisuPage);
			int iNextX = 20;
			int iNextY = 20;
			int iMaxY = 0;
			
			int nProj = args.ProjectHandle;
			foreach(EmbeddedVisuAnchor eva in embeddedVisus) {
				// Finde heraus, ob das Embedded-Item auf eine Seitenvisu oder auf eine Visu des Moduls verweist.
				VisuRef vrEmbeddedVisu = FindEmbeddedVisu(args.ProjectHandle, args.Repository, gdApp, pageVisus, eva);
				
				bool xExistedComa = false;
				IFrameCreator2 fr = null;
				
				// Suche die Frame-Id in den alten Metadaten
				int idxOfFrame = FindFrameIdx(pageOld, eva.miEmbedded, eva.uiLinkId);
				if (idxOfFrame!=-1 && !FrameExists(newEmbVisuIds, pageOld.EmbeddedFrameIds[idxOfFrame].FrameId) && VisuH.ElemExists(nProj, gdVisuPage, pageOld.EmbeddedFrameIds[idxOfFrame].FrameId)) {
					IVisualElem10 _ve = VisuH.FindElem(nProj, gdVisuPage, pageOld.EmbeddedFrameIds[idxOfFrame].FrameId);
					// A reused element must still be a frame; otherwise generation aborts at the
					// element's position.
					if (((IVisualElem)_ve).FrameInformation==null) {
						throw new GeneratorException(Strings.Gen_Visu_ExpectedFrame, PosFromVElem(OH.Resolve<IVisualObject>(nProj, gdVisuPage), _ve));
					}
					fr = VisuH.CreatorFrame(elf, _ve);
					xExistedComa = true;
				} else {
					// Geometriedaten ermitteln
					IVisualObject voEmbedded = VisuH.FindVisu(vrEmbeddedVisu);
					Size sz = voEmbedded.Size;
					
					VisuEnumIsotropicType ty = VisuEnumIsotropicType.Fixed;
					Rectangle re;
					
					// Placeholder case: the placeholder's rectangle in the module's page visu is
					// mapped from that visu's size to the size of the generated page, and the
					// frame scales isotropically.
					if (diPlaceholders.ContainsKey(eva.miEmbedded)) {
						int iIdxPh = diPlaceholders[eva.miEmbedded];
						
						// Finde den Platzhalter in der Vorlage und übertrage seine Geometrie auf die Seitenvisu.
						IVisualObject voPage = OH.Resolve<IVisualObject>(mosVisuTemplate);
						IVisualElem10 velPh = VisuH.FindElem(mosVisuTemplate.ProjectHandle, mosVisuTemplate.ObjectGuid, iIdxPh);
						
						Rectangle re1 = new Rectangle(new Point(0, 0), szFrame);
						Rectangle re2 = new Rectangle(new Point(0, 0), voPage.Size);
						Transform tf = new Transform(re2, re1);
						re = tf.Apply(VisuH.Rectangle(velPh));
						ty = VisuEnumIsotropicType.Isotropic;
					} else {
						// Flow layout from (20,20) with 20 px between frames; a frame that would
						// reach the page width starts a new row unless it is first in its row, and
						// rows advance by the tallest frame plus DIST. Example, width 300 and
						// sizes 100x50, 150x80, 100x40: (20,20), (140,20), then 310+100 passes
						// 300, so the third goes to (20,110).
						if (iNextX + sz.Width >= szFrame.Width && iNextX != 20) {
							iNextX = 20;
							iNextY += iMaxY + DIST;
							iMaxY = 0;
						}
						iMaxY = Math.Max(iMaxY, sz.Height);
						re = new Rectangle(iNextX, iNextY, sz.Width, sz.Height);
						iNextX += 20 + sz.Width;
					}
					
					fr = VisuH.CreatorFrame(elf);
					fr.Position = re;
					fr.Center = Center(re);
					fr.ScaleType = ty;
					fr.ShowFrame = false;
				}
				// Module visu and parameters are set on reused and new frames alike, so changed
				// paths are picked up on every run.
				AttachEmbeddedFrame(args.Repository, args.ProjectHandle, gdApp, stFBVisuPtrArrayName, pageVisus, fr, eva.miEmbedded, vrEmbeddedVisu);
				
				// Existiert der Frame schon, wird er ersetzt, sonst neu angelegt.
				if (xExistedComa) {
					if (action==null) {
						action = VisuH.ReplaceElemAction(nProj, gdVisuPage, pageOld.EmbeddedFrameIds[idxOfFrame].FrameId, fr);
					} else {
						action.Merge(VisuH.ReplaceElemAction(nProj, gdVisuPage, pageOld.EmbeddedFrameIds[idxOfFrame].FrameId, fr));
					}
					// A reused frame keeps its id, recorded under the current anchor.
					newEmbVisuIds.Add(new EmbVisuId(eva.miEmbedded.InstanceGuid, eva.uiLinkId, pageOld.EmbeddedFrameIds[idxOfFrame].FrameId));
				} else {
					Guid gdFrame = Guid.NewGuid();
					// The name includes the flow counters after they advanced; they advance only
					// for frames without placeholder.
					string stFrameName = "EMBEDDED_" + GenH.GetInstancePath(eva.miEmbedded).ToString("_") + "_" + iNextX + "_" + iNextY;
					if (action==null) {
						action = VisuH.AddElementAction(nProj, gdVisuPage, fr, stFrameName, gdFrame);
					} else {
						action.Merge(VisuH.AddElementAction(nProj, gdVisuPage, fr, stFrameName, gdFrame));
					}
					frameIds.Add(new Pair<EmbeddedVisuAnchor,Guid>(eva, gdFrame));
				}
			}
			// Muss vorher ausgeführt sein, damit die neuen Elemente gefunden werden.
			if (action!=null) {
				DoAndRecord(args.UndoManager, action);
			}
			// The merged action has run, so the new frames can now be found by guid and their ids
			// recorded.
			foreach(Pair<EmbeddedVisuAnchor,Guid> evg in frameIds) {
				IVisualElem10 ve_Frame = VisuH.FindElemByGuid(nProj, gdVisuPage, evg.second);
				newEmbVisuIds.Add(new EmbVisuId(evg.first.miEmbedded.InstanceGuid, evg.first.uiLinkId, ve_Frame.Id));
			}
			return newEmbVisuIds;
		}
		
		/// <summary>
		/// %PAGE_VISU% (ignoring case) refers to the generated page visu of the embedded instance
		/// itself; any other name is looked up in the module's FB declaration. Check rejects
		/// %PAGE_VISU% for instances without a page visu.
		/// </summary>
		private static VisuRef FindEmbeddedVisu(int nPrimaryProj, IModuleRepository mrep, Guid gdApp, IList<PageVisuInf> pageVisus, EmbeddedVisuAnchor eva) {
			if (GenH.StrEqCI("%PAGE_VISU%", eva.stVisuName)) {
				int idx = Fun.FindFirstIdx<PageVisuInf>(delegate (PageVisuInf pvi) { return GenH.ModuleInstanceEq(pvi.Instance, eva.miEmbedded); }, pageVisus);
				return new VisuRef(nPrimaryProj, gdApp, OH.GetObjName(nPrimaryProj, pageVisus[idx].VisuGuid));
			} else {
				IModule md = mrep.Find(eva.miEmbedded.ModulePath);
				return VisuRef.FromFBDecl(md.FBDeclaration, eva.stVisuName);
			}
		}
		
		/// Sucht die Platzhalter-Elemente in der Page-Visu des Moduls und ordnet sie den Ziel-Modulinstanzen zu.
		private static IDictionary<IModuleInstance, int> LocatePlaceholderElems(IModuleRepository mrep, IModuleInstance miPage, out IMetaObjectStub mosVisuTemplate) {
			// Elements of the module's page visu whose instance names parse as slot paths are
			// placeholders; each resolved target instance maps to the element id. mosVisuTemplate
			// returns that visu's stub for the caller's geometry mapping.
			Dictionary<IModuleInstance, int> diPlaceholders = new Dictionary<IModuleInstance, int>();
			
			IModule md = mrep.Find(miPage.ModulePath);
			IVisualObject ivo = VisuH.FindVisu(md.FBDeclaration, GenH.GetPageVisu(md, miPage));
			mosVisuTemplate = OH.GetStub(ivo);
			
			foreach(IVisualElem10 ve in Fun.Cast<IVisualElem10>(ivo.VisualElemList)) {
				SlotPath sp;
				if (SlotPath.Parse(ve.InstanceName, out sp)) {
					IModuleInstance miTarget = SlotPath.FindTarget(mrep, miPage, sp);
					if (miTarget != null) {
						diPlaceholders.Add(miTarget, ve.Id);
					}
				}
			}
			return diPlaceholders;
		}
		
		/// Baut das Frame der Modul-Page-Visu in Grösse und Position passend auf die Seitenvisu.
		private static IVisualElem10 UpdatePageFrame(IGeneratorArgs args, Guid gdApp, IVisualElemCreatorFactory elf,
		                                             IModuleInstance mi, Guid gdVisuPage, Size sizePageFrame, 
		                                             GenVisuPageMetaData oldPage) {
			// Concatenation with an empty string turns the instance FB path into its string form.
			string stFBVisuParam = "" + GenH.GetInstFBPath(args.Repository, mi);
			var pairs = Fun.Tuple(PairH.Create(VisuH.ParamNameInst, stFBVisuParam));
			IModule md = args.Repository.Find(mi.ModulePath);
			string stVisuName = GenH.GetPageVisu(md, mi);
			VisuRef vrRef = VisuRef.FromFBDecl(md.FBDeclaration, stVisuName);
			IVisualObject voPage = VisuH.FindVisu(vrRef);
			
			bool xExistedComa = false;
			IFrameCreator2 fr = null;
			Guid gdFrame = Guid.Empty;
			int nProj = args.ProjectHandle;
			// Reuses the frame recorded in the old page if it still exists, keeping any manual
			// placement.
			if(oldPage != null && VisuH.ElemExists(nProj, gdVisuPage, oldPage.PageFrameId)) {
				IVisualElem10 ve_Frame = VisuH.FindElem(nProj, gdVisuPage, oldPage.PageFrameId);
				fr = VisuH.CreatorFrame(elf, ve_Frame);
				xExistedComa = true;
				gdFrame = ((IVisualElem)ve_Frame).Identification;
			} else {
				fr = VisuH.CreatorFrame(elf);
				Size szVisu = voPage.Size;
				// New frame at (0,0), scaled to fit sizePageFrame with the aspect ratio kept.
				// Example: frame 800x600 and module visu 400x200 give scale min(2, 3) = 2 and a
				// frame of 800x400.
				double scaleF = Math.Min((double)sizePageFrame.Width / szVisu.Width, (double)sizePageFrame.Height / szVisu.Height);
				Rectangle reFrame = new Rectangle(new Point(0, 0), new Size((int) Math.Round(szVisu.Width * scaleF), (int) Math.Round(szVisu.Height * scaleF)));
				fr.Position = reFrame;
				fr.Center = Center(reFrame);
				fr.VerticalAlignment = VisuEnumVerticalAlignment.va_Bottom;
				fr.HorizontalAlignment = VisuEnumHorizontalAlignment.ha_Right;
				fr.ScaleType = VisuEnumIsotropicType.Isotropic;
				fr.ShowFrame = false;
				fr.Clipping = true;
			}
			
			// The contained visu and its instance parameter are set on reused and new frames
			// alike.
			SetContainedModuleVisu(args.ProjectHandle, gdApp, vrRef, fr, pairs);
			
			IUndoableAction action = null;
			if (xExistedComa) {
				action = VisuH.ReplaceElemAction(nProj, gdVisuPage, oldPage.PageFrameId, fr);
			} else {
				gdFrame = Guid.NewGuid();
				action = VisuH.AddElementAction(nProj, gdVisuPage, fr, "FRAME_" + GenH.GetInstancePath(mi).ToString("_"), gdFrame);
			}
			DoAndRecord(args.UndoManager, action);
			
			// Looked up by guid after the action ran, so the returned element carries its final
			// id.
			return VisuH.FindElemByGuid(nProj, gdVisuPage, gdFrame);
		}
		
		/// <summary>
		/// Index of the first old record for this instance and link id, or -1 without metadata or
		/// match.
		/// </summary>
		private static int FindFrameIdx(GenVisuPageMetaData pageOld, IModuleInstance mi, uint uiLinkId) {
			if (pageOld==null) return -1;
			
			int n = pageOld.EmbeddedFrameIds.Count;
			for(int k=0; k!=n; ++k) {
				EmbVisuId evi = pageOld.EmbeddedFrameIds[k];
				if (evi.SrcModuleInstanceGuid == mi.InstanceGuid && evi.LinkId == uiLinkId)
					return k;
			}
			return -1;
		}
		
		private static bool FrameExists(IEnumerable<EmbVisuId> frames, int iFrameId) {
			return Fun.Exists<EmbVisuId>(frames, delegate (EmbVisuId evi) { return evi.FrameId == iFrameId; });
		}

		/// <summary>
		/// Parameters passed: the embedded instance's FB path, the pointer variable name
		/// (g_paACVisuPtr), and the position of the embedded instance in pageVisus, which equals
		/// its frame index, as returned by Fun.FindFirstIdx.
		/// </summary>
		private static void AttachEmbeddedFrame(IModuleRepository mrep, int nProj, Guid gdApp, string stFBVisuPtrArrayName, IList<PageVisuInf> pageVisus, IFrameCreator frame, IModuleInstance miEmbedded, VisuRef vrEmbeddedVisu) {
			int idx = Fun.FindFirstIdx<PageVisuInf>(delegate (PageVisuInf pvi) { return GenH.ModuleInstanceEq(pvi.Instance, miEmbedded); }, pageVisus);
			var pairs = Fun.Tuple(
			             	PairH.Create(VisuH.ParamNameInst, "" + GenH.GetInstFBPath(mrep, miEmbedded)),
			             	PairH.Create(VisuH.ParamNameVisuFBArray, stFBVisuPtrArrayName),
			             	PairH.Create(VisuH.ParamNameOwnFrameIndex, idx.ToString(CultureInfo.InvariantCulture)));

			SetContainedModuleVisu(nProj, gdApp, vrEmbeddedVisu, frame, pairs);
		}
		
		/// <summary>
		/// Qualifies the visu name with the namespace of the project holding it, as seen from this
		/// application, and makes it the frame's sole contained visu. Only the parameters that
		/// GetOrgParamName finds in that visu are set, under the names it declares.
		/// </summary>
		private static void SetContainedModuleVisu(int nProj, Guid gdApp, VisuRef vr, IFrameCreator frame, IEnumerable<Pair<string, string>> visuParams) {
			IProject p = LibH.GetProjectFromHandle(vr.ProjectHandle);
			DPath namespace_ = LibH.GetNamespaceFromLibProject(nProj, gdApp, p);
			string stFullVisuNamePath = "" + (namespace_ + vr.VisualObjectName);
			frame.SetContainedVisualizations(new string[] { stFullVisuNamePath }, nProj, gdApp);
			
			// Setze die Visu-Parameter, soweit die Visu sie kennt.
			IVisualObject vo = VisuH.FindVisu(vr);
			foreach(Pair<string, string> visuParam in visuParams) {
				string stOrgParamName = VisuH.GetOrgParamName(vo, visuParam.first);
				if (stOrgParamName==null) continue;
				frame.SetVisualizationParameter(stFullVisuNamePath, stOrgParamName, visuParam.second);
			}
		}
		
		/// <summary>
		/// Deletes visus named in old page records but not among this run's page visus, comparing
		/// names case-insensitively, and only while the old application object still exists. Does
		/// nothing without old metadata.
		/// </summary>
		private static void RemoveUnusedPageVisualizations(IGeneratorArgs args, Guid gdApp, GenVisuAppMetaData appMetaDataOld, List<PageVisuInf> pageVisus) {
			if (appMetaDataOld==null) return;
			Dictionary<string, PageVisuInf> diNameToVisu = new Dictionary<string, PageVisuInf>(StringComparer.InvariantCultureIgnoreCase);
			foreach(PageVisuInf pvi in pageVisus) {
				diNameToVisu.Add(OH.GetObjName(args.ProjectHandle, pvi.VisuGuid), pvi);
			}
			foreach(GenVisuPageMetaData pageOld in appMetaDataOld.PagesMetaData) {
				if (!diNameToVisu.ContainsKey(pageOld.VisuName)) {
					IMetaObjectStub mosVisu = null;
					int nProj = args.ProjectHandle;
					Guid gdAppOld = appMetaDataOld.ApplicationGuid;
					if (OH.Exists(nProj, gdAppOld)) {
						mosVisu = Fun.Find<IMetaObjectStub>(delegate (IMetaObjectStub mos_) { return GenH.StrEqCI(pageOld.VisuName, mos_.Name); },
							OH.EnumChildrenTS<IVisualObject>(nProj, gdAppOld));
					}
					if (mosVisu!=null) {
						OH.Remove(mosVisu);
					}
				}
			}
		}
		
		/// <summary>
		/// Integer division truncates: (10,20,31,11) gives (25,25).
		/// </summary>
		private static Point Center(Rectangle r) {
			return new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
		}
		
		#endregion
		
		#region Helper
		
		/** Führe eine Aktion aus und schreibe sie in das Undo/Redo-Management-Objekt. */
		private static void DoAndRecord(IUndoManager um, IUndoableAction a) {
			// Applies the action first and then hands it to the undo manager, so the change is
			// visible at once for the steps that follow and can be undone later.
			a.Redo();
			um.AddAction(a);
		}

		#endregion
		#region GenVisu Check-Support
		/// <summary>
		/// Checks one instance: its page visu against the module's slot declarations, each embedded
		/// visu, where untargeted and targeted embedded visus would land, and that %PAGE_VISU% is
		/// embedded only by instances with a page visu. A page visu that is neither a toplevel tab
		/// nor embeds anything only earns a warning.
		/// </summary>
		private static bool CheckVisuSettings(IGeneratorArgs args, IModule md, IModuleInstance mi, IDictionary<Guid, bool> hasNoPageAncestor, IModuleVisuChecker visuChecker, IEnumerable<IModuleInstance> toplevel) {
			bool xok = true;
			
			// Slot ids are compared ignoring case; -1 means no such slot.
			Fun1<string, int> getMaxConn = delegate(string stSlotId) {
				IModuleSlotDecl msd = Fun.Find<IModuleSlotDecl>(delegate(IModuleSlotDecl msd_) { return GenH.StrEqCI(stSlotId, msd_.Id); }, md.Slots);
				if (msd!=null) return msd.MaxConnections;
				return -1;
			};
			// Whether the slot is declared as a multi slot in the module declaration.
			Fun1<string, bool> isMultiSlot = delegate(string stSlotId) {
				return md.Declaration != null && StandardExtension.IsMultiSlot(md.Declaration, stSlotId);
			};
			
			string stPageVisu = GenH.GetPageVisu(md, mi);
			if (stPageVisu != "") {
				List<IMsg> l = new List<IMsg>();
				// Each message the visu checker collected is forwarded to the logger with its own
				// severity and position.
				if (!visuChecker.CheckPageVisu(md.FBDeclaration, getMaxConn, isMultiSlot, stPageVisu, new SourcePosC(-1, mi.InstanceGuid, -1), l)) {
					foreach(IMsg dm in l) {
						Log(args.Logger, dm);
					}
					xok = false;
				}
			}
			
			bool xHasPageVisu = false;
			ICollection<IEmbeddedVisuInfo> embVisus = GenH.GetEmbeddedVisus(md, mi);
			foreach(IEmbeddedVisuInfo evd in embVisus) {
				List<IMsg> xl_localEmbVisu_message_list = new List<IMsg>();
				
				if (!visuChecker.CheckEmbeddedVisu(md.FBDeclaration, evd.VisuName, new SourcePosC(-1, mi.InstanceGuid, -1), args.CompileInfo, xl_localEmbVisu_message_list)) {
					foreach(IMsg dm in xl_localEmbVisu_message_list) {
						Log(args.Logger, dm);
					}
					xok = false;
				}
				if (GenH.StrEqCI("%PAGE_VISU%", evd.VisuName)) {
					xHasPageVisu = true;
				}
				// Untargeted embedded visus are hosted by the nearest ancestor page; instances in
				// hasNoPageAncestor have none.
				if (evd.Target=="" && hasNoPageAncestor.ContainsKey(mi.InstanceGuid)) {
					string stMsg = string.Format(Strings.Gen_Visu_Check_NoAncestor_2, mi.InstanceName, evd.VisuName);
					Error(args.Logger, mi, stMsg);
					xok = false;
				}
				// A target must resolve, share the embedding instance's home location, differ from
				// it and have a page visu; only the first failing rule is reported.
				if (evd.Target != "") {
					// Explizites Target prüfen
					DPath dp = new DPath(evd.Target, '/');
					IModuleInstance miTarget = PathH.FollowRelativePath(toplevel, mi, dp);
					if (miTarget==null) {
						string stMsg = string.Format(Strings.Gen_Visu_Check_EmbTargetNotFound_3, mi.InstanceName, evd.Target, evd.VisuName);
						Error(args.Logger, mi, stMsg);
						xok = false;
					} else if (!GenH.SameHomeLocation(args, new Fun1<IModuleInstance, IModuleInstance>(GenH.GetToplevelInst), miTarget, mi)) {
						string stMsg = string.Format(Strings.Gen_Visu_Check_EmbTargetApp_3, mi.InstanceName, evd.Target, evd.VisuName);
						Error(args.Logger, mi, stMsg);
						xok = false;
					} else if (GenH.ModuleInstanceEq(miTarget, mi)) {
						string stMsg = string.Format(Strings.Gen_Visu_Check_EmbTargetSelf_3, mi.InstanceName, evd.Target, evd.VisuName);
						Error(args.Logger, mi, stMsg);
						xok = false;
					} else {
						IModule mdTarget = args.Repository.Find(miTarget.ModulePath);
						if (mdTarget!=null && GenH.GetPageVisu(mdTarget, miTarget)=="") {
							string stMsg = string.Format(Strings.Gen_Visu_Check_EmbTargetNoPage_3, mi.InstanceName, evd.Target, evd.VisuName);
							Error(args.Logger, mi, stMsg);
							xok = false;
						}
					}
				}
			}
			if (xHasPageVisu && stPageVisu=="") {
				string stMsg = string.Format(Strings.Gen_Visu_Check_EmbNoPage_2, mi.InstanceName, "%PAGE_VISU%");
				Error(args.Logger, mi, stMsg);
				xok = false;
			}
			// Warning only: such a page can still be reached, but nothing in it is generated from
			// embedded visus.
			if (stPageVisu!="" && !GenH.VisuToplevelTab(md, mi) && embVisus.Count==0) {
				string stMsg = string.Format(Strings.Gen_Visu_Check_NoEmbOrToplevelTab_1, mi.InstanceName);
				Warning(args.Logger, mi, stMsg);
			}
			return xok;
		}
		
		/// Liefert alle Instanzen, die keinen Vorfahren mit Page-Visu haben.
		private static Dictionary<Guid, bool> ComputeMissingPageAncestors(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel) {
			// Breadth-first from the toplevel instances, descending only below instances that have
			// no page visu or whose module is not found. The result holds every instance whose
			// strict ancestors all lack a page visu, toplevel instances included. Example: A (no
			// page) -> B (page) -> C: A and B are in, C is not.
			Dictionary<Guid, bool> result = new Dictionary<Guid, bool>();
			Queue<IModuleInstance> queue = new Queue<IModuleInstance>();
			foreach(IModuleInstance miTl in toplevel) {
				queue.Enqueue(miTl);
			}
			while(queue.Count != 0) {
				IModuleInstance mi = queue.Dequeue();
				result.Add(mi.InstanceGuid, true);
				IModule md = args.Repository.Find(mi.ModulePath);
				if (md != null && GenH.GetPageVisu(md, mi) == "") {
					foreach(IModuleInstance miSub in GenH.Submodules(mi)) {
						queue.Enqueue(miSub);
					}
				}
			}
			return result;
		}
		
		#endregion

#region InstFB_Helper
		
		/// <summary>
		/// Forwards a checker message with its severity, converting its source position into a
		/// logger position.
		/// </summary>
		static public void Log(ILogger l, IMsg dm) {
			l.Log(dm.Severity, Logging.PosFromSourcePos(dm.Position), dm.Message);
		}
		
		/// <summary>
		/// Position for messages about an instance, addressed in the GenVisu editor; null yields a
		/// position with handle -1 and no object.
		/// </summary>
		private static ILoggerPos LP(IModuleInstance mi) {
			if (mi == null)
				return Logging.PosObj(-1, Guid.Empty, -1L, 0);
			return Logging.PosSubed(mi, GenVisuEditorFactory.TheGuid, 0u);
		}
		
		private static void Error(ILogger logger, IModuleInstance mi, string stMsg) {
			Logging.Error(logger, LP(mi), stMsg);
		}
		
		private static void Warning(ILogger logger, IModuleInstance mi, string stMsg) {
			Logging.Warning(logger, LP(mi), stMsg);
		}
		
		private static void ErrorVisu(ILogger log, IVisualObject vo, string stMsg) {
			Logging.Error(log, Logging.PosObj(vo.MetaObject.ProjectHandle, vo.MetaObject.ObjectGuid, -1L, 0), stMsg);
		}
		
		private static void ErrorVisu(ILogger log, IVisualObject vo, IVisualElem ve, string stMsg) {
			Logging.Error(log, PosFromVElem(vo, ve), stMsg);
		}
		
		/// <summary>
		/// Includes the element's position within the visu so the message points at that element.
		/// </summary>
		private static ILoggerPos PosFromVElem(IVisualObject vo, IVisualElem ve) {
			long lPos = VisuH.PosFromVElem(vo, ve);
			return Logging.PosObj(vo.MetaObject.ProjectHandle, vo.MetaObject.ObjectGuid, lPos, 0);
		}
		
		/// <summary>
		/// One embedded visu to place on a host page: the declaring instance, its link id and the
		/// visu name, possibly %PAGE_VISU%. Instance guid plus link id identify its frame across
		/// runs.
		/// </summary>
		[DebuggerDisplay("Instance: {miEmbedded.InstanceName} LinkId: {uiLinkId} VisuName: {stVisuName}")]
		private class EmbeddedVisuAnchor {
			public IModuleInstance miEmbedded;
			public uint uiLinkId;
			public string stVisuName;
			public EmbeddedVisuAnchor(IModuleInstance mi, uint uiLinkId_, string stVisuName_) {
				miEmbedded = mi;
				uiLinkId = uiLinkId_;
				stVisuName = stVisuName_;
			}
		}
		
#pragma warning disable 169 /* Field is never used: instantiation */
		/// <summary>
		/// Immutable record of a generated page: instance, visu object guid, frame index (its
		/// position in the page list) and whether it gets a toplevel tab. It does not override
		/// Equals or GetHashCode, so as a key in diTabFlags it matches by reference.
		/// </summary>
		private class PageVisuInf {
			private IModuleInstance m_mi;
			private Guid m_gdVisu;
			private int m_iFrameIdx;
			private bool m_bToplevelTab;
			
			public PageVisuInf(IModuleInstance mi, Guid gdVisu, int iFrameIdx, bool bToplevelTab) {
				m_mi = mi;
				m_gdVisu = gdVisu;
				m_iFrameIdx = iFrameIdx;
				m_bToplevelTab = bToplevelTab;
			}
			
			public IModuleInstance Instance { get { return m_mi; } }
			public Guid VisuGuid { get { return m_gdVisu; } }
			public int FrameIndex { get { return m_iFrameIdx; } }
			public bool ToplevelTab { get { return m_bToplevelTab; } }
		}
		
		/// <summary>
		/// Half-open integer range [Begin, End[; Length is End - Begin, and ToString prints that
		/// notation.
		/// </summary>
		private struct Range {
			private int m_iBegin;
			private int m_iEnd;
			
			public Range(int iBegin, int iEnd) {
				m_iBegin = iBegin;
				m_iEnd = iEnd;
			}
			
			public int Begin { get { return m_iBegin; } }
			public int End { get { return m_iEnd; } }
			public int Length { get { return m_iEnd - m_iBegin; } }
			
			public override string ToString() {
				return string.Format(NumberFormatInfo.InvariantInfo, "[{0}, {1}[", Begin, End);
			}
		}
#pragma warning restore 169
#endregion
	}
}
