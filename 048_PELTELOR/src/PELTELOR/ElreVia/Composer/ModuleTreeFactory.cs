/*
 * Builds and manages the module tree: a navigator view that lists module instances, their slots
 * and their references, and filters and draws each node. Rendering adds decorator icons for
 * unbound references, wrong types, outdated instances and unknown slots. Create configures a
 * navigator control, wires its selection, action, focus and context-menu events, and records it in
 * a static weak-reference list; GetNavi later picks from that list the view whose project handle
 * matches the primary project. The non-export constructor subscribes to object-manager, project
 * and module-repository events. Project-structure changes become lists of node guids whose
 * decorations are redrawn and parents whose empty single slots are re-filtered. Paste and delete
 * interceptions rewrite tree operations in the module domain, and accepting the module dialog
 * routes through OnAddUpdateReference to add, reference or update actions.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Composer {
  /// <summary>
  /// Factory for the module tree view.
  /// </summary>
  [TypeGuid("{1B602951-1910-457d-B59E-5453FF202F68}")]
  public class ModuleTreeFactory : IViewFactory {
    
    //static guid
    private static readonly Guid GUID_NAVIGATORCONTROL = new Guid("{37311807-6228-42fd-8258-23B4C2669F54}");
    //Icon
    private Icon m_icoSmall;
    private Icon m_icoLarge;
    /// <summary>
    /// Decorator icons that RenderingCallback puts on nodes; each is loaded once per factory and
    /// shared by every node it draws.
    /// </summary>
    private Icon m_icoErrorRefTargetMissing;
    private Icon m_icoErrorWrongType;
    private Icon m_icoErrorNeedsUpdate;
    private Icon m_icoErrorUnkownSlot;
    
    /// <summary>
    /// Views made by Create, held weakly so a closed navigator can be collected; GetNavi prunes
    /// dead entries and looks views up by project handle. The list is static, so every factory
    /// instance shares it.
    /// </summary>
    private static IList<WeakReference> s_createdViews = new List<WeakReference>();

    /// <summary>
    /// Default constructor gives a full, non-export instance that subscribes to engine events.
    /// </summary>
    public ModuleTreeFactory():this(false) {
     
    }

    /// <summary>
    /// Loads the icons and, unless bIsExport is true, hooks the handlers that keep open trees
    /// current. The handlers are instance methods, so an export instance never reacts to renames,
    /// pastes, removals, project switches or module changes.
    /// </summary>
    public ModuleTreeFactory(bool bIsExport) {
      Icon icoModules = MiscHelpers.LoadIcon("ModuleTree.ico");
      // The small and large icons are the 16 and 32 pixel variants of the same loaded icon.
      m_icoSmall = new Icon(icoModules, 16, 16);
      m_icoLarge = new Icon(icoModules, 32, 32);
      //load errors
      m_icoErrorRefTargetMissing = MiscHelpers.LoadIcon("DecoratorErrorRefTargetMissing.ico");
      m_icoErrorWrongType = MiscHelpers.LoadIcon("DecoratorErrorWrongType.ico");
      m_icoErrorNeedsUpdate = MiscHelpers.LoadIcon("DecoratorErrorNeedsUpdate.ico");
      m_icoErrorUnkownSlot = MiscHelpers.LoadIcon("DecoratorErrorUnknownSlot.ico");
      
      //attach to listeners, but not in export instance
      if(!bIsExport) {
        // Both casts need the object manager to implement IObjectManager4 and
        // ISVInterceptionProvider; otherwise construction fails with an InvalidCastException.
        IObjectManager4 om4 = (IObjectManager4)SystemInstances.ObjectMgr;
        om4.ProjectClosing += OnProjectClosing;
        om4.ObjectRenaming += OnObjectRenaming;
        // The project-structure Changed subscription is made in OnPrimaryProjectSwitched, and
        // OnProjectClosing removes it again.
        SystemInstances.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
        ISVInterceptionProvider sviProv = (ISVInterceptionProvider)om4;
        sviProv.SVNodesRemovingInterception += OnSVNodesRemovingInterception;
        sviProv.SVNodesPastingInterception += OnSVNodesPastingInterception;
        ModuleRepository.Singleton.ModulesChanged += OnModuleDeclarationsChanged;
      }
    }

    /// <summary>
    /// Guid of this factory type as returned by OH.TypeGuid. It serves as the navigator's
    /// persistence and content guid, and OnSVNodesPastingInterception uses it to recognize views of
    /// this kind.
    /// </summary>
    public static Guid TheGuid {
      get { return OH.TypeGuid(typeof(ModuleTreeFactory)); }
    }


    #region IComponent Members
    public Icon LargeIcon {
      get { return m_icoLarge; }
    }
    #endregion

    #region IViewFactory Members

    public string Description {
      get { return Strings.ModuleTree_Description; }
    }


    /// <summary>
    /// Creates a navigator, sets it up for editing with tools and ascending name sort, fills it
    /// through FilterCallback and registers it. The Accepted handler is removed before it is added,
    /// so repeated Create calls leave one subscription. OnAddUpdateReference then acts on GetNavi,
    /// not on the particular view created here.
    /// </summary>
    public virtual IView Create() {
      INavigatorControl4 navi = ObjHelper.CreateInstance<INavigatorControl4>(GUID_NAVIGATORCONTROL);
      navi.SetAppearance(m_icoSmall, m_icoLarge, Name, DockingPosition.Left, DockingPosition.All,
                         new NavigatorRenderingCallback(RenderingCallback), null);//no data, no tag
      navi.PersistenceGuid = ModuleTreeFactory.TheGuid;
      navi.ReadOnly = false;
      navi.EnablePerformAction = true;
      navi.ShowTools = true;
      navi.SortAscending = true;
      navi.SortByType = false;
      navi.ShowMenuSortType = false;
      // FilterCallback decides which objects become nodes; the following Refill populates the tree
      // with them.
      navi.SetContent(-1 /*all projects*/, TheGuid, new NavigatorControlFilterCallback(FilterCallback), null);
      navi.Refill();
      navi.PerformAction += OnPerformAction;
      navi.SelectionChanged += OnSelectionChanged;
      navi.PopupContextMenu += OnPopupContextMenu;
      navi.FocusEnter += OnFocusEnter;
      // Only a weak reference is stored, so this list does not keep a closed view alive.
      s_createdViews.Add(new WeakReference(navi));
      ModuleDialog.Singleton.SetModel(ModuleDialogModel.Singleton);
      ModuleDialogModel.Singleton.Accepted -= OnAddUpdateReference;
      ModuleDialogModel.Singleton.Accepted += OnAddUpdateReference;
      return navi;
    }


    /// <summary>
    /// Focusing a tree pushes its selection to the owning project, just as selection changes and
    /// actions do.
    /// </summary>
    private static void OnFocusEnter(object sender, EventArgs e) {
      UpdateGlobalSelection(sender as INavigatorControl);
    }


    /// <summary>
    /// Refills the primary project's tree and keeps the selection. Selected nodes are remembered by
    /// object guid, because Refill replaces the node objects, and are then resolved again against
    /// the rebuilt structured view. Objects that vanished resolve to null and are dropped, so the
    /// new selection may be smaller or empty.
    /// </summary>
    public static void Refill() {
      INavigatorControl navi = GetNavi();
      if(navi != null) {
        ISVNode[] selectedBefore = navi.SelectedSVNodes;//save
        IEnumerable<Guid> guidsBefore = Fun.Map(NodeGuid, Guid.Empty, selectedBefore);
        navi.Refill();
        IStructuredView svView = CmdH.GetStructuredView(navi);
        ISVNode[] nodesAfter = Fun.ToArr(Fun.Filter(NodeNotNull, Fun.Map(NodeFromGuid(svView), guidsBefore)));
        navi.SelectedSVNodes = nodesAfter;
      }
    }

    private static bool NodeNotNull(ISVNode nd) {
      return nd != null;
    }


    private static Guid NodeGuid(ISVNode nd) {
      return nd.ObjectGuid;
    }


    /// <summary>
    /// Returns a lookup closure bound to one structured view, so the mapping in Refill resolves
    /// guids in the refilled view.
    /// </summary>
    private static Fun1<Guid, ISVNode> NodeFromGuid(IStructuredView sv) {
      return gdObj => sv.GetNode(gdObj);
    }


    /// <summary>
    /// Opens the EditObject context menu at the mouse position converted to the navigator's client
    /// coordinates; ContextMenuCallback decides which commands appear.
    /// </summary>
    private static void OnPopupContextMenu(object sender, EventArgs e) {
      Control navi = (Control)sender;
      Point pt = navi.PointToClient(Control.MousePosition);
      SystemInstances.Engine.Frame.DisplayContextMenu(
        CmdGuids.EditObject, null, ContextMenuCallback, navi, pt);
    }


    /// <summary>
    /// Menu filter. An unknown command guid is rejected. Otherwise a command is kept if it is one
    /// of the six listed edit and export commands, or if its category is the module tree category
    /// or SUBVERSION_CMD_CATEGORY. The category comes from ICommandManager3 when available, else
    /// from the command itself.
    /// </summary>
    private static bool ContextMenuCallback(Guid gdCmd) {
      ICommandManager cmdm = SystemInstances.Engine.CommandManager;
      ICommand cmd = cmdm.GetCommand(gdCmd);
      if(null == cmd) return false;
      ICommandManager3 cmdm3 = cmdm as ICommandManager3;
      Guid gdCmdCat = null != cmdm3 ? cmdm3.GetCommandCategory(gdCmd) : cmd.Category;
      return gdCmd == CmdGuids.EditObject
        || gdCmd == CmdGuids.EditCut
        || gdCmd == CmdGuids.EditCopy
        || gdCmd == CmdGuids.EditPaste
        || gdCmd == CmdGuids.EditDelete
        || gdCmd == CmdGuids.ExportObject
        || gdCmdCat == MTreeCommandCategory.TheGuid
        || gdCmdCat == SUBVERSION_CMD_CATEGORY;
    }


    /// <summary>
    /// Generic filter callback for a structured view implementation.
    /// </summary>
    /// <param name="control">Control that owns the data structure the mos is contained in</param>
    /// <param name="mos">Object to filter</param>
    /// <param name="data">Additional data</param>
    /// <returns>True if the node should be visible, false otherwise</returns>
    public virtual bool FilterCallback(INavigatorControl control, IMetaObjectStub mos, Object data) {
      // Slots pass only when they are optional or empty and are not hidden. Module instances,
      // references and unknown objects always pass, and every other object type is filtered out.
      if(OH.HasObjType<IModuleSlotObject>(mos)) {
        IModuleSlotObject mso = OH.Resolve<IModuleSlotObject>(mos);
        IModuleSlotDecl2 decl = mso.Declaration as IModuleSlotDecl2;
        if(null == decl) return true;//no decl: cannot understand, show
        Int32 nCon = mso.NumConnections;
        bool bHide;
        // A Hide modifier hides the slot outright; otherwise only an empty slot that needs no
        // connection and has bit 0 of its Flags set is hidden.
        if(!MDH.HasModifier(decl.Modifiers, "Hide")) {
          bHide = 0 == decl.MinConnections && 0 == nCon && 0 != ((int)mso.Flags & 1);
        } else {
          bHide = true;
        }
        // Example: a non-optional slot with one connection gives false, so only its connected
        // child appears. An optional slot with MinConnections 0, no connections and Flags bit 0
        // clear gives true.
        bool bResult = (ESlotType.Optional == decl.SlotType || 0 == nCon) && !bHide;
        return bResult;
      } else if(OH.HasObjType<IModuleInstanceObject>(mos) || OH.HasObjType< IModuleReferenceObject>(mos)) {
        return true;
      } else if (OH.HasObjType<IUnknownObject>(mos)) {
        return true;
      }
      return false;
    }


    /// <summary>
    /// Sets the text, colors, style and decorator icons of one node. It returns with the outputs
    /// untouched when the control's project handle does not resolve, which leaves decoratingIcons
    /// as the caller passed it. Otherwise decoratingIcons is always replaced by the collected list,
    /// which may be empty.
    /// </summary>
    private void RenderingCallback(
        INavigatorControl control, IMetaObjectStub mos, object data, 
        ref string stText, ref Color foreColor, ref Color backColor, ref FontStyle fontStyle, 
        ref Icon[] decoratingIcons) {
      //find Projects-Structure of module
      IProjects projects = SystemInstances.Engine.Projects;
      IProject proj = projects.GetProjectByHandle(control.ProjectHandle);
      if(null == proj) return;
      //
      IList<Icon> lIcons = new List<Icon>();
      // References are drawn dark gray and underlined. The text is the raw target path when the
      // reference is unbound, else the target's instance name.
      if (OH.HasObjType<IModuleReferenceObject>(mos)) {
        IModuleReferenceObject mro = OH.Resolve<IModuleReferenceObject>(mos);
        foreColor = Color.DarkGray;
        fontStyle = FontStyle.Underline;
        IModuleInstance mi = mro.Target;
        if(null == mi) { //reference slot unbound
          lIcons.Add(m_icoErrorRefTargetMissing);
          stText = mro.TargetPath;
        } else {
          // Example: TargetPath "../A/B" bound to instance B shows "B (../A/B)", while a plain
          // target "B" shows only "B".
          if(mro.TargetPath.Contains("/")) {// target is not a direct name: give the path as well
            stText = String.Format("{0} ({1})", mi.InstanceName, mro.TargetPath);
          } else {
            stText = mi.InstanceName;
          }
        }

        // Only a bound reference can be type-checked; an unbound one already carries the
        // missing-target icon.
        if(null != mi) {//bound to an instance
          // Checks that the reference sits in a reference-owning slot whose declared type the
          // target's module implements.
          if(!BelowSlotWithCorrectType(mro, mi, ESlotOwnership.Reference)) {
            lIcons.Add(m_icoErrorWrongType);
          }
        }
      } else if (OH.HasObjType<IModuleSlotObject>(mos)) {
        IModuleSlotObject mso = OH.Resolve<IModuleSlotObject>(mos);
        // Resolves the slot's parent as a module instance. When the slot id is found in that
        // instance's module, the text becomes "Role [QualifiedType]"; when it is not, the
        // unknown-slot icon is added. Without module metadata, the text is left as it was.
        IModuleInstanceObject mio = OH.Resolve<IModuleInstanceObject>(OH.GetParent(mso));
        IModule md = mio.MetaData;
        if(null != md) {
          IModuleSlotDecl decl = ModuleRepository.FindSlot(md, mso.SlotId);
          if(decl == null) {
            lIcons.Add(m_icoErrorUnkownSlot);
          } else {
            String stTypeQualified = decl.Type.GetQualifiedName(
              control.ProjectHandle, Guid.Empty);
            stText = decl.Role + " [" + stTypeQualified + "]";
          }
        }
        foreColor = Color.Gray;
      } else if (OH.HasObjType<IModuleInstanceObject>(mos)) {
        IModuleInstanceObject mi = OH.Resolve<IModuleInstanceObject>(mos);
        IModuleSlotObject mso = mi.ParentSlotObject;
        // Only a single slot with a declaration appends "[Role]" to the instance name; children of
        // a multi slot keep their name alone.
        if(null != mso && !OH.IsMultiSlot(mso) && null != mso.Declaration) {
          stText = stText + " [" + mso.Declaration.Role + "]";
        }
        IModule md = mi.MetaData;
        if(null == md) {
          stText = stText + " (" + mi.ModulePath + ")";
        } else {
          // The update check runs first, so an outdated instance gets only the needs-update icon
          // and its type check is skipped.
          if(!UpdateModule.IsInstanceUpToDate(mi, md, CompileInfo.Singleton)) {
            lIcons.Add(m_icoErrorNeedsUpdate);
          } else if(!BelowSlotWithCorrectType(mi, mi, ESlotOwnership.Own)) {
            lIcons.Add(m_icoErrorWrongType);
          }
        }
      }
      // When child-index display is toggled on, every node that has a parent gets its
      // ChildIndexProperty appended in parentheses, or a missing marker.
      Boolean childIndicesVisible = CmdToggleChildIndexVisibility.ChildIndicesVisible;
      if (childIndicesVisible && mos.ParentObjectGuid != Guid.Empty) {
        ChildIndexProperty cip = ChildIndexProperty.Get(mos);
        if (null == cip) {
          stText += " (Child index missing)";          
        } else {
          stText += " (" + cip + ")";
        }
      }
      decoratingIcons = Fun.ToArr(lIcons);
    }


    /// <summary>
    /// Checks that obj sits in a slot with ownership os whose declared type is implemented by
    /// miCon's module; owned instances pass themselves as miCon, references pass their target. It
    /// returns true whenever something cannot be resolved: no parent instance, either module
    /// missing from the repository, no parent slot, or no slot declaration. Decorations therefore
    /// flag only mismatches the code can positively detect.
    /// </summary>
    private static bool BelowSlotWithCorrectType(IObject obj, IModuleInstance miCon, ESlotOwnership os) {
      IModuleInstance miPar = OH.GetParentInstance(obj);
      if(null == miPar) return true;//not below an instance
      //resolve module of the connected instance
      IModule mdBelow = ModuleRepository.Singleton.Find(miCon.ModulePath);
      if(null == mdBelow) return true;
      //find parent module
      IModule md = ModuleRepository.Singleton.Find(miPar.ModulePath);
      // The cast needs obj to implement IHasParentSlot.
      IModuleSlotObject mso = ((IHasParentSlot)obj).ParentSlotObject;
      if(null == md || null == mso) return true;//no md: cannot understand, show
      IModuleSlotDecl decl = ModuleRepository.FindSlot(md, mso.SlotId);
      if(null == decl) return true;//cannot understand; better say all is ok.
      ICompileInfo ci = CompileInfo.Singleton;
      return (decl.Ownership == os) && MDLH.ImplementsInterface(ci, mdBelow.FBDeclaration, decl.Type);
    }

    /// <summary>
    /// Action on a node: instances open through the EditObject command. Slots and references open
    /// the module dialog, loaded for the selection, unless it is already visible.
    /// </summary>
    private static void OnPerformAction(object sender, EventArgs e) {
      INavigatorControl navi = sender as INavigatorControl;
      UpdateGlobalSelection(navi);
      if (null != GetSelectedObj<IModuleInstanceObject>(navi)) {
        CmdH.ExecuteStandardCommand(CmdGuids.EditObject, true);
      } else if (null != GetSelectedObj<IModuleSlotObject>(navi) || null != GetSelectedObj<IModuleReferenceObject>(navi)) {
        if (!ModuleDialog.Singleton.Visible) {
          ReloadModuleDialog(navi);
          ModuleDialog.Singleton.Show(SystemInstances.FrameForm);
        }
      }
    }


    /// <summary>
    /// ReloadModuleDialog ignores a null navigator, so with no primary tree the model keeps its
    /// previous content.
    /// </summary>
    public static void ShowModuleDialog() {
      ReloadModuleDialog(GetNavi());
      ModuleDialog.Singleton.Visible = false;
      ModuleDialog.Singleton.Show(SystemInstances.FrameForm);
    }


    /// <summary>
    /// Keeps the project selection in sync. While the module dialog is open it reloads the dialog
    /// for the new selection, but only if the navigator's project handle still resolves.
    /// </summary>
    private static void OnSelectionChanged(object sender, EventArgs e) {
      INavigatorControl navi = sender as INavigatorControl;
      UpdateGlobalSelection(navi);
      //if currently reused for a different project --> reload
      IProjects projects = SystemInstances.Engine.Projects;
      IProject proj = projects.GetProjectByHandle(navi.ProjectHandle);
      if(null != proj && ModuleDialog.Singleton.Visible) {
        ReloadModuleDialog(navi);
      }
    }


    /// <summary>
    /// Feeds the dialog model according to the single selected object. An instance or slot is
    /// passed directly, and a reference is replaced by its parent slot. Anything else, including an
    /// empty or multiple selection, calls the parameterless Reload.
    /// </summary>
    private static void ReloadModuleDialog(INavigatorControl navi) {
      if(null == navi) return;
      ModuleDialogModel model = ModuleDialogModel.Singleton;
      IObject objSel = GetSelectedObj<IObject>(navi);
      if(null != objSel && objSel is IModuleInstanceObject) {
        model.Reload((IModuleInstanceObject)objSel);
      } else if(null != objSel && objSel is IModuleSlotObject) {
        model.Reload((IModuleSlotObject)objSel);
      } else if(null != objSel && objSel is IModuleReferenceObject) {
        model.Reload(((IModuleReferenceObject)objSel as IHasParentSlot).ParentSlotObject);
      } else {
        model.Reload();
      }
    }


    /// <summary>
    /// Handles the dialog's Accepted event by dispatching model.Action on the primary project's
    /// tree; other action values do nothing. Exceptions are shown through the message service
    /// instead of reaching the dialog.
    /// </summary>
    private static void OnAddUpdateReference(object sender, EventArgs e) {
      try {
        ModuleDialogModel model = ModuleDialogModel.Singleton;
        INavigatorControl navi = GetNavi();
        if(null == navi) return;
        switch(model.Action) {
          case EModuleAction.AddSubmodule:
            OnAddSubmodule(model.SelectedModule, model.Name, navi);
            break;
          case EModuleAction.AddToplevel:
            OnAddToplevel(model.SelectedModule, model.Name, navi);
            break;
          case EModuleAction.Reference:
            OnConnectRefSlot(model.SelectedModuleInstance, navi);
            break;
          case EModuleAction.Update:
            OnChangeModuleType(model.SelectedModule, navi);
            break;
        }
      } catch(Exception ex) {
        SystemInstances.Engine.MessageService.Error(ex.Message);
      }
    }


    /// <summary>
    /// Adds a top-level instance of md named stName to the navigator's project.
    /// </summary>
    private static void OnAddToplevel(IModule md, String stName, INavigatorControl navi) {
      try {
        int nProj = navi.ProjectHandle;
        ModuleH.AddToplevel(md, stName, nProj);
      } catch(Exception e) {
        SystemInstances.Engine.MessageService.Error(e.Message);
      }
    }


    /// <summary>
    /// Adds a submodule under the selected slot; md is first turned into a module path qualified
    /// for the project. If the selection is not a slot, ModuleH.AddSubmodule receives a null slot,
    /// a null parent and index -1.
    /// </summary>
    private static void OnAddSubmodule(IModule md, String stName, INavigatorControl navi) {
      try {
        int nProj = navi.ProjectHandle;
        String stPath = GenH.GetQualifiedModulePath(nProj, md);
        IModuleSlotObject mso;
        IMetaObjectStub mosParent;
        Int32 nIndex;
        GetSelectedObj(navi, out mso, out mosParent, out nIndex);
        ModuleH.AddSubmodule(stPath, stName, mso, mosParent, nIndex);
      } catch(Exception e) {
        SystemInstances.Engine.MessageService.Error(e.Message);
      }
    }


    /// <summary>
    /// Binds the selected slot, or the slot owning the selected reference, to mio, and needs
    /// exactly one selected node. When a reference is selected, it is removed and its slot is
    /// resolved again by guid, so the new reference takes the old one's place.
    /// </summary>
    private static void OnConnectRefSlot(IModuleInstanceObject mio, INavigatorControl navi) {
      try {
        ISVNode[] sels = navi.SelectedSVNodes;
        if(sels.Length != 1) return;
        int nProj = mio.MetaObject.ProjectHandle;
        Guid gdSelectNewRef = mio.MetaObject.ObjectGuid;
        IModuleSlotObject mso = null;
        IModuleReferenceObject mro = null;
        IMetaObjectStub mosParent;
        Int32 nIndex;
        // First tries the selection as a slot; if it is not one, or it has no parent node, tries
        // it as a reference.
        GetSelectedObj(navi, out mso, out mosParent, out nIndex);//own slot
        if(null == mso || null == mosParent) {
          GetSelectedObj(navi, out mro, out mosParent, out nIndex);//reference
        }
        IUndoManager um = OH.GetUndoManager(navi.ProjectHandle);
        // Removing the old reference and adding the new one form one undo step. EndCompoundAction
        // runs even when an exception is thrown.
        um.BeginCompoundAction("Reference Slot Update");
        try {
        // Replace path: the slot's project and guid are captured before the reference is removed,
        // and the slot is resolved again by guid afterwards instead of reusing
        // mro.ParentSlotObject.
        if(null == mso && null != mro) {
          int nProjSlot = mro.ParentSlotObject.MetaObject.ProjectHandle;
          Guid gdSlot = mro.ParentSlotObject.MetaObject.ObjectGuid;
          // For a multi slot, mosParent moves up from the reference's parent node to that node's
          // parent, and nIndex becomes the reference's child index in the slot, so the new
          // reference lands at the same position.
          if(OH.IsMultiSlot(mro.ParentSlotObject)) {
            mosParent = OH.GetStub(mosParent.ProjectHandle, mosParent.ParentObjectGuid);
            nIndex   = mro.ParentSlotObject.GetChildIndex(mro.MetaObject.ObjectGuid);
          }
          OH.Remove(mro.MetaObject);//remove the reference
          mso = OH.Resolve<IModuleSlotObject>(nProjSlot, gdSlot);//may be unbound --> create binding
        }
        // Creates the reference, with the instance resolved again from the project and guid
        // captured earlier. A non-empty returned guid identifies the new reference object.
        Guid gdmro = ModuleH.AddReferenceToModule(OH.Resolve<ModuleInstanceObject>(nProj, gdSelectNewRef), mso, mosParent, nIndex);
        // Only in the replace case is the selection moved to the new reference, found by scanning
        // every node for its guid.
        if(Guid.Empty != gdmro && null != mro) {
          navi.SelectedSVNodes =
          Fun.ToArr(
            Fun.Filter(nd => { Guid gd = nd.ObjectGuid; return gd.Equals(gdmro); },
                   navi.AllSVNodes));
        }
        } finally {
          um.EndCompoundAction();
        }
      } catch(Exception e) {
        SystemInstances.Engine.MessageService.Error(e.Message);
      }
    }


    /// <summary>
    /// Updates the selected instance to module md; does nothing unless exactly one instance is
    /// selected.
    /// </summary>
    private static void OnChangeModuleType(IModule md, INavigatorControl navi) {
      try {
        IModuleInstanceObject mio = GetSelectedObj<IModuleInstanceObject>(navi);
        if(null != mio) {
          UpdateModule.Do(mio, md, CompileInfo.Singleton);
        }
      } catch(Exception e) {
        SystemInstances.Engine.MessageService.Error(e.Message);
      }
    }


    /// <summary>
    /// The single selected slot, or null.
    /// </summary>
    private static IModuleSlotObject GetSelectedSlot(INavigatorControl navi) {
      return GetSelectedObj<IModuleSlotObject>(navi);
    }


    /// <summary>
    /// Returns the single selected object as T, or default(T) when the selection is not exactly one
    /// node of type T.
    /// </summary>
    private static T GetSelectedObj<T>(INavigatorControl navi) {
      T mso;
      IMetaObjectStub mosParent;
      Int32 nIndex;
      GetSelectedObj(navi, out mso, out mosParent, out nIndex);
      return mso;
    }


    /// <summary>
    /// Fills mso, the parent node's stub and the node's index from the selection. Every output
    /// keeps its default (default(T), null, -1) unless exactly one node is selected and its stub
    /// has object type T. mosParent also stays null for a node without a parent.
    /// </summary>
    private static void GetSelectedObj<T>(INavigatorControl navi, out T mso, out IMetaObjectStub mosParent, out Int32 nIndex) {
      ISVNode[] selected = navi.SelectedSVNodes;
      mso = default(T);
      mosParent = null;
      nIndex = -1;
      if(selected.Length == 1) {
        IMetaObjectStub isvn = selected[0].GetMetaObjectStub();
        if(OH.HasObjType<T>(isvn)) {
          // The object is read through the node and cast to T after the type check on its stub.
          mso  = (T)selected[0].GetObjectToRead().Object;
          ISVNode p = selected[0].Parent;
          if(null != p) {
            mosParent = p.GetMetaObjectStub();
          }
          nIndex = selected[0].Index;
        }
      }
    }


    #endregion


    #region IFactory Members

    public String Name {
      get { return Strings.ModuleTree_Name; }
    }


    public Icon SmallIcon {
      get { return m_icoSmall; }
    }


    public Guid TypeGuid {
      get { return OH.TypeGuid<ModuleTreeFactory>(); }
    }

    #endregion

    #region IEventSink

    /// <summary>
    /// Detaches OnProjectStructureChanged from the closing project's structure, matching the
    /// subscription made in OnPrimaryProjectSwitched.
    /// </summary>
    private void OnProjectClosing(object sender, ProjectClosingEventArgs e) {
      IProjectStructure ps = OH.OM.GetProjectStructure(e.ProjectHandle);
      ps.Changed -= OnProjectStructureChanged;
    }


    /// <summary>
    /// Vetoes renames by cancelling the event. Slots and references can never be renamed. A
    /// sub-instance, one with a parent object, may only take a name that OH.IsUniqueMIName accepts
    /// for its parent instance. Top-level instances and other objects pass unchecked.
    /// </summary>
    private void OnObjectRenaming(object sender, ObjectRenamingEventArgs e) {
      IObject obj = OH.Resolve<IObject>(e.ProjectHandle, e.ObjectGuid);
      IModuleSlotObject mso = obj as IModuleSlotObject;
      IModuleReferenceObject mro = obj as IModuleReferenceObject;
      IModuleInstanceObject mio = obj as IModuleInstanceObject;
      if(null != mso) {
        e.Cancel(new Exception(Strings.MTF_SlotsMustNotBeRenamed));
      } else if(null != mro) {
        e.Cancel(new Exception(Strings.MTF_RefsMustNotBeRenamed));
      } else if(null != mio && mio.MetaObject.ParentObjectGuid != Guid.Empty) {
        IModuleInstance miPar = mio.Parent;
        if(!OH.IsUniqueMIName(e.ProjectHandle, miPar.InstanceGuid, e.NewName)) {
          e.Cancel(new Exception(Strings.MTF_AllSubsMustBeUnique));
        }
      }
    }


    /// <summary>
    /// Trims a delete request. A slot node is dropped from the list when its parent is not also
    /// being deleted and ModuleDiff does not mark it as a special orphan slot. Deleting only slots
    /// leaves them in place, while deleting an instance still takes its slots along.
    /// </summary>
    private static void OnSVNodesRemovingInterception(object sender, SVNodesRemovingEventArgs e) {
      //remove orphans that cannot be shown from deletion list
      Dictionary<Guid, bool> delobjs = new Dictionary<Guid, bool>();
      // Guids are collected first, so membership tests cover every node in the request regardless
      // of order.
      foreach(ISVNode svn in e.SVNodesToDelete) {
        delobjs[svn.ObjectGuid] = true;
      }
      // Iterates backwards so that RemoveAt does not shift entries still to be visited.
      for(int i = e.SVNodesToDelete.Count - 1; i >= 0; i--) {
        ISVNode svn = (ISVNode)e.SVNodesToDelete[i];
        IMetaObjectStub mos = svn.GetMetaObjectStub();
        bool bIsSlot = OH.HasObjType<IModuleSlotObject>(mos);
        if(bIsSlot && !delobjs.ContainsKey(mos.ParentObjectGuid) && !ModuleDiff.IsSpecialOrphanSlot(mos)) {
          e.SVNodesToDelete.RemoveAt(i);
        }
      }
    }


    /// <summary>
    /// Rewrites a paste into a view of this kind; pastes into other views are ignored. It finds the
    /// root objects of the pasted set and cancels everything, by clearing the list, when only slots
    /// are pasted or any root gets Abort. Otherwise it applies each root's action: fixing reference
    /// paths, names and positions, or turning an instance paste into a new reference.
    /// </summary>
    void OnSVNodesPastingInterception(object sender, SVNodesPastingEventArgs e) {
      //delegate local vars
      IStructuredView sv = (IStructuredView)sender;
      //check if copying ModuleInstances
      Guid gdViewTypeGuid = sv.StructuredViewGuid;
      if(!gdViewTypeGuid.Equals(ModuleTreeFactory.TheGuid)) return;

      //get mapping from old to pasted object
      Dictionary<Guid, IPastedObject2> dictPasted = new Dictionary<Guid, IPastedObject2>();
      foreach(IPastedObject2 pastedNode in e.ObjectsToPaste) {
        dictPasted.Add(pastedNode.ObjectGuid, pastedNode);
      }
      //find nodes to paste
      List<IPastedObject2> rootObjs = new List<IPastedObject2>();
      // Roots are pasted instances, references or slots whose parent is not in the paste; a root
      // still under its source parent is redirected under the selected node. A non-root whose old
      // parent is the selected node is also moved there and treated as a root.
      foreach(IPastedObject2 nodePasted in e.ObjectsToPaste) {
        bool bPastedModuleInstance = OH.HasObjType<IModuleInstanceObject>(nodePasted.Object);
        bool bPastedReference = OH.HasObjType<IModuleReferenceObject>(nodePasted.Object);
        bool bPastedSlot = OH.HasObjType<IModuleSlotObject>(nodePasted.Object);
        if(bPastedModuleInstance || bPastedReference || bPastedSlot) {
          if(!dictPasted.ContainsKey(nodePasted.ParentSVNodeGuid)) {
            Guid newParent = nodePasted.ParentSVNodeGuid;
            if(newParent.Equals(nodePasted.SrcParentSVNodeGuid)) {//move..
              nodePasted.ParentSVNodeGuid = e.SelectedNodeGuid;//..under the selected node
            }
            rootObjs.Add(nodePasted); //only to catch errors
          } else {
            Guid oldParent = e.SelectedNodeGuid;
            if(oldParent.Equals(nodePasted.OldParentSVNodeGuid)) {
              nodePasted.ParentSVNodeGuid = e.SelectedNodeGuid;
              rootObjs.Add(nodePasted);
            }
          }
        }
      }
      // Nothing from the module domain to handle: the paste goes ahead unchanged.
      if(0 == rootObjs.Count) return;
      //check paste action
      bool bPastedSlotsOnly = Fun.ForAll(rootObjs, po2 => OH.HasObjType<IModuleSlotObject>(po2.Object));
      if(bPastedSlotsOnly) {
        e.ObjectsToPaste.Clear();
        return;
      }
      // Pairs each root with its action. The root count is passed so that positional inserts are
      // refused for more than one root, and any Abort cancels the whole paste.
      var paActions = Fun.Map(po2 => new Pair<EPasteAction, IPastedObject2>(GetPasteAction(po2, sv.ProjectHandle, rootObjs.Count), po2), rootObjs) as IList<Pair<EPasteAction, IPastedObject2>>;
      if(!Fun.ForAll(paActions, pat => pat.first != EPasteAction.Abort)) {
        e.ObjectsToPaste.Clear();
        return;
      }
      // find all pob with Ref. We have to update their paths later. 
      // Watch out: paths might change during pasting as well!
      IList<IPastedObject2> refsToUpdate = new List<IPastedObject2>();
      // Every reference in the pasted set, not only roots, may need its relative target path
      // rewritten.
      foreach(IPastedObject2 pob in e.ObjectsToPaste) {
        if(null != pob && OH.HasObjType<IModuleReferenceObject>(pob.Object)) {
          refsToUpdate.Add(pob);
        }
      }
      // find all included direct parents of the nodes, which are to be pasted
      // might be needed for later updates, because pasting may destroy path to ref or old parent
      IDictionary<IPastedObject2, IPastedObject2> pastedParents = ComputeParents(Fun.Cast<IPastedObject2>(e.ObjectsToPaste), dictPasted);
      //apply actions
      foreach(Pair<EPasteAction, IPastedObject2> keyvalue in paActions) {
        IPastedObject2 root = keyvalue.second;
        // The drop target chosen above; depending on the action it is the new parent, a sibling,
        // or a reference to be replaced.
        Guid gdObjNewParent = root.ParentSVNodeGuid;
        switch(keyvalue.first) {
          // Append: top-level objects are pasted as they are. Others get their references
          // re-rooted to the new parent instance, a unique name, and no copied child index.
          case EPasteAction.Append:
            if(!IsToplevelObj(root)) {
              IMetaObjectStub mosParent = GenH.GetParentMIO(sv.ProjectHandle, gdObjNewParent);
              UpdateReferencePaths(sv.ProjectHandle, root, mosParent.ObjectGuid, pastedParents, refsToUpdate);
              MakeNameUnique(sv.ProjectHandle, root);
              ClearChildIndex(root);
            }
            break;
          // InsertBefore: gdObjNewParent is a sibling, and the owning instance is found from the
          // sibling's parent. The position is the sibling's index plus the root's place in the
          // action list, which keeps several roots in order.
          case EPasteAction.InsertBefore: {
              IMetaObjectStub mosObjSibling = OH.GetStub(sv.ProjectHandle, gdObjNewParent);
              IMetaObjectStub mosMIOParent = GenH.GetParentMIO(sv.ProjectHandle, mosObjSibling.ParentObjectGuid);
              UpdateReferencePaths(sv.ProjectHandle, root, mosMIOParent.ObjectGuid, pastedParents, refsToUpdate);
              PasteBefore(root, sv.ProjectHandle, gdObjNewParent, paActions.IndexOf(keyvalue));
              MakeNameUnique(sv.ProjectHandle, root);
              ClearChildIndex(root);
            }
            break;
          // AppendReference: if the source object is gone (a move), the instance returns to its
          // source position; if it still exists (a copy), the paste list is cleared. Either way, a
          // reference to it is appended under the target when the source slot still exists.
          case EPasteAction.AppendReference:
            if(!OH.Exists(sv.ProjectHandle, root.OldObjectGuid)) { //only if nothing has beeen overwritten (Copy means not delete source)
              RestoreOldPos(root, sv.ProjectHandle);
            } else {
              e.ObjectsToPaste.Clear();
            }
            if(OH.Exists(sv.ProjectHandle, root.SrcParentSVNodeGuid)) { //only if old Slot still exits (something might happened durring pasting. E.g. if source was in the pasted block
              AppendReference(sv, gdObjNewParent, root.SrcParentSVNodeGuid, root.Name);
            }
            ClearChildIndex(root);
            break;
          // ReferenceBefore: same as AppendReference, but the reference is inserted before the
          // sibling gdObjNewParent.
          case EPasteAction.ReferenceBefore:
            if(!OH.Exists(sv.ProjectHandle, root.OldObjectGuid)) { //only if nothing has beeen overwritten (Copy means not delete source)
              RestoreOldPos(root, sv.ProjectHandle);
            } else {
              e.ObjectsToPaste.Clear();
            }
            if(OH.Exists(sv.ProjectHandle, root.SrcParentSVNodeGuid)) { //only if old Slot still exits (something might happened durring pasting. E.g. if source was in the pasted block
              InsertReferenceBefore(sv, gdObjNewParent, root.SrcParentSVNodeGuid, root.Name);
            }
            ClearChildIndex(root);
            break;
          case EPasteAction.ReplaceReferenceBefore: //copy instance to slot occupied by reference
            // The slot holding the replaced reference becomes the root's parent. A reference is
            // inserted before the old one, which is removed last, after its position has been
            // used.
            Guid gdMSO = OH.Resolve<IModuleReferenceObject>(sv.ProjectHandle, gdObjNewParent).ParentSlotObject.MetaObject.ObjectGuid;
            ((IPastedObject)root).ParentSVNodeGuid = gdMSO;
            if(!OH.Exists(sv.ProjectHandle, root.OldObjectGuid)) { //only if nothing has beeen overwritten (Copy means not delete source)
              RestoreOldPos(root, sv.ProjectHandle);
            } else {
              e.ObjectsToPaste.Clear();
            }
            if(OH.Exists(sv.ProjectHandle, root.SrcParentSVNodeGuid)) { //only if old Slot still exits (something might happened durring pasting. E.g. if source was in the pasted block
              InsertReferenceBefore(sv, gdMSO, root.SrcParentSVNodeGuid, root.Name);
            }
            ClearChildIndex(root);
            OH.Remove(sv.ProjectHandle, gdObjNewParent);
            break;
        }
      }
    }


    /// <summary>
    /// Aborts a root that has neither old nor new parent unless it is top-level, and any root whose
    /// top-level status does not match having a new parent. Top-level objects need an empty parent,
    /// others a non-empty one. Example: a top-level instance dropped on a slot gives true XOR true,
    /// so Abort.
    /// </summary>
    private static EPasteAction GetPasteAction(IPastedObject2 po2, int nProj, int nObjToPaste) {
      Guid gdParent = po2.ParentSVNodeGuid;//new parent
      if(po2.SrcParentSVNodeGuid == Guid.Empty && gdParent == Guid.Empty && !IsToplevelObj(po2)) return EPasteAction.Abort;
      if(!(IsToplevelObj(po2) ^ (gdParent != Guid.Empty))) return EPasteAction.Abort;
      return InterceptPaste(nProj, po2, gdParent, nObjToPaste);
    }


    /// <summary>
    /// Maps each pasted object to its parent entry within the paste, or to null when the parent
    /// lies outside it; these nulls end the upward walks in IsRelated and GetPastedPath.
    /// </summary>
    private static IDictionary<IPastedObject2, IPastedObject2> ComputeParents(IEnumerable<IPastedObject2> objs, Dictionary<Guid, IPastedObject2> dictPasted) {
      Dictionary<IPastedObject2, IPastedObject2> map = new Dictionary<IPastedObject2, IPastedObject2>();
      foreach(IPastedObject2 pob in objs) {
        IPastedObject2 parent;
        if(dictPasted.TryGetValue(pob.ParentSVNodeGuid, out parent)) {
          map.Add(pob, parent);
        } else {
          map.Add(pob, null);
        }
      }
      return map;
    }


    /// <summary>
    /// Strips the copied child index so the pasted object does not carry its source position.
    /// </summary>
    static private void ClearChildIndex(IPastedObject2 pob) {
      pob.RemoveProperty(OH.TypeGuid<ChildIndexProperty>());
    }


    /// <summary>
    /// An instance counts as top-level when its module has ToplevelInfo; without module data, an
    /// object counts as top-level when its source parent guid is empty.
    /// </summary>
    static private bool IsToplevelObj(IPastedObject2 pob) {
      IModuleInstanceObject mio = pob.Object as IModuleInstanceObject;
      IModule md = null != mio ? mio.MetaData : null;
      if(null != md) {
        return null != md.ToplevelInfo;
      } else {
        return pob.SrcParentSVNodeGuid == Guid.Empty;
      }
    }


    /// <summary>
    /// Rewrites the relative target paths of pasted references below pobRoot so they still point at
    /// the same instances after the move. For each related reference, the absolute target is
    /// rebuilt from the source location and skipped if it lies inside the pasted subtree or cannot
    /// be followed. Otherwise it is expressed again relative to the new parent instance, climbing
    /// from the reference up to the root, plus one level when the root is an instance. Nothing
    /// happens when the source parent no longer exists.
    /// </summary>
    private static void UpdateReferencePaths(int nProj, IPastedObject2 pobRoot, Guid gdParentMIO,
        IDictionary<IPastedObject2, IPastedObject2> pastedParents, IList<IPastedObject2> refsToUpdate) {
      if(!OH.Exists(nProj, pobRoot.SrcParentSVNodeGuid)) return;
      IMetaObjectStub mosSrcParent = OH.GetStub(nProj, pobRoot.SrcParentSVNodeGuid);
      foreach(IPastedObject2 pobRef in refsToUpdate) {
        if(!IsRelated(pastedParents, pobRef, pobRoot)) continue;
        IModuleReferenceObject mro = (IModuleReferenceObject)pobRef.Object;
        DPath pathRoot = GetRootPath(mosSrcParent, pobRoot);
        DPath pathRel = GetRelPath(pobRoot, pobRef, pastedParents);
        // The absolute target is the root's source path, then the path from the root to the
        // reference's instance, then the stored relative target.
        DPath pathTarget = PathH.Join(pathRoot, PathH.Join(pathRel, new DPath(mro.TargetPath, '/')));
        if(IsSuffix(pathRoot, pathTarget)) continue;//target lies within the pasted subtree
        IModuleInstance miTarget = PathH.FollowAbsolutePath(GenH.GetToplevelU(nProj), pathTarget);
        if(null == miTarget) continue;
        IMetaObjectStub mosTarget = OH.GetStub(nProj, miTarget.InstanceGuid);
        IMetaObjectStub mosNewParent = OH.GetStub(nProj, gdParentMIO);
        DPath pathUp = GetRelPath(pobRef, pobRoot, pastedParents) 
                       + (IsPastedModuleInstance(pobRoot) ? new DPath("..", '/') : DPath.Empty);
        DPath pathNew = PathH.Join(pathUp, PathH.GetRelativePath(mosNewParent, mosTarget));
        mro.SetTargetPath(pathNew.Components);
      }
    }


    /// <summary>
    /// Walks from pob up through the pasted parents and reports whether any step is a direct child
    /// of pobRootParent; the walk ends at the first entry whose parent lies outside the paste.
    /// </summary>
    private static bool IsRelated(IDictionary<IPastedObject2, IPastedObject2> pastedParents, IPastedObject2 pob, IPastedObject2 pobRootParent) {
      for(; null != pob; pob = pastedParents[pob]) {
        if(pob.ParentSVNodeGuid == pobRootParent.ObjectGuid) return true;
      }
      return false;
    }


    private static DPath GetRelPath(IPastedObject2 pob1, IPastedObject2 pob2, IDictionary<IPastedObject2, IPastedObject2> pastedParents) {
      DPath path1 = GetPastedPath(pob1, pastedParents);
      DPath path2 = GetPastedPath(pob2, pastedParents);
      return PathH.GetRelativePath(path1, path2);
    }


    /// <summary>
    /// Path of pasted instance names from the topmost pasted ancestor down to pob, with slots and
    /// references contributing no component. Example: instance A holding slot S holding instance B
    /// gives the path A/B for B.
    /// </summary>
    private static DPath GetPastedPath(IPastedObject2 pob, IDictionary<IPastedObject2, IPastedObject2> pastedParents) {
      IEnumerable<string> names = Fun.Map(pob2 => pob2.Name, "",
                                    Fun.Filter(IsPastedModuleInstance,
                                      Fun.IterateNull(pob, pob2 => pastedParents[pob2])));
      return new DPath(Fun.Reversed(names));
    }


    private static bool IsPastedModuleInstance(IPastedObject2 pob2) {
      return OH.HasObjType<IModuleInstanceObject>(pob2.Object);
    }


    /// <summary>
    /// Instance names of the module-instance ancestors that OH.Ancestors yields for mosParent, in
    /// top-down order, plus the root's own name when the root is an instance.
    /// </summary>
    private static DPath GetRootPath(IMetaObjectStub mosParent, IPastedObject2 pob) {
      List<string> names = ListH.Create<string>(
                             Fun.Reversed(
                               Fun.Map(mos => mos.Name, "",
                                 Fun.Filter(OH.HasObjType<IModuleInstanceObject>, OH.Ancestors(mosParent)))));
      if(IsPastedModuleInstance(pob)) {
        names.Add(pob.Name);
      }
      return new DPath(names);
    }


    /// <summary>
    /// Judge a paste situation if it is allowed and which paste action to use.
    /// </summary>
    /// <returns>The evaluated paste action or EPasteAction.Abort if not allowed.</returns>
    static private EPasteAction InterceptPaste(int nProj, IPastedObject2 po, Guid gdParent, int nObjToPaste) {
      // Decides how one root is pasted. Only instances and references are handled, and a null
      // parent means top level, giving Append. The drop target must be a slot, instance or
      // reference. Ownership is Reference when a reference is pasted, when the drop is on a
      // reference, or when the drop is into a reference slot.
      IMetaObjectStub mosParent = gdParent == Guid.Empty ? null : OH.GetStub( nProj,gdParent);
      IObject o = po.Object;
      IModuleInstanceObject mio = o as IModuleInstanceObject;
      IModuleReferenceObject mro = o as IModuleReferenceObject;
      if(null == mio && null == mro) return EPasteAction.Abort; //nothing is pasted that we want to mend smartly.
      IModuleSlotObject mso = null;
      IModuleReferenceObject mresult = null;
      if(null == mosParent)
        return EPasteAction.Append; //root
      if(OH.HasObjType<IModuleSlotObject>(mosParent)) {
        mso = OH.Resolve<IModuleSlotObject>(mosParent);
      } else if(OH.HasObjType<IModuleInstanceObject>(mosParent)) {
        OH.Resolve<IModuleInstanceObject>(mosParent);
      } else if(OH.HasObjType<IModuleReferenceObject>(mosParent)) {
        mresult = OH.Resolve<IModuleReferenceObject>(mosParent);
      } else {
        return EPasteAction.Abort;
      }
      //---determine slot ownership---
      ESlotOwnership so;
      // Example: an instance dropped on an owning slot gives Own. The same instance dropped on a
      // reference slot gives Reference, and bTargetsInstanceModule becomes true, so the instance
      // is referenced rather than moved.
      if(null != mro || null != mresult || (null != mso && HasOwnership(mso, ESlotOwnership.Reference))) {
        so = ESlotOwnership.Reference;
      } else {
        so = ESlotOwnership.Own;
      }
      //---compare current slot with pasted object---
      bool bTargetsInstanceModule = null != mio && so == ESlotOwnership.Reference; //instance pasted where a reference is expected
      //get meta data
      IModule md = null;
      if(null != mio) {
        md = mio.MetaData;
      } else if(null != mro) {
        // For a reference, the module comes from its target, resolved relative to the source
        // parent.
        IModuleInstanceObject mitarget = mro.GetTarget(nProj, po.SrcParentSVNodeGuid);
        if(null != mitarget) {
          md = mitarget.MetaData;
        }
      }
      if(null == md) return EPasteAction.Abort; //nothing is pasted that we want to mend smartly.
      //---apply paste rules---
      if(null != mso && IsSlotCompatibleAndFree(mso, md, so)) {
        if(OH.IsMultiSlot(mso) && null != mso.Declaration && GenH.IsSlotFree(mso, mso.Declaration)) {
          return bTargetsInstanceModule? EPasteAction.AppendReference : EPasteAction.Append;
        } else if(nObjToPaste < 2) {
          return bTargetsInstanceModule ? EPasteAction.ReferenceBefore : EPasteAction.InsertBefore;
        } else {
          return EPasteAction.Abort;
        }
      } else {//replace reference if slot is free
        // Dropping on a reference that sits in a compatible single slot replaces that reference.
        if(OH.HasObjType<IModuleReferenceObject>(mosParent)) {//drop on reference
          IModuleReferenceObject mroTarget = OH.Resolve<IModuleReferenceObject>(mosParent);
          IModuleSlotObject mso_reftarget = mroTarget.ParentSlotObject;
          if(IsSlotCompatible(mso_reftarget, md, so) && !OH.IsMultiSlot(mso_reftarget)) {
            return EPasteAction.ReplaceReferenceBefore;
          }
        }
      }
      //---try to paste beside the target---
      Guid gdMSO = mosParent.ParentObjectGuid;
      // Fallback: if the drop target sits in a compatible, free multi slot, the root is inserted
      // before the target.
      if(gdMSO != Guid.Empty && OH.HasObjType<IModuleSlotObject>(nProj, gdMSO)) {
        IModuleSlotObject mso_reference = OH.Resolve<IModuleSlotObject>(nProj, gdMSO);
        if(OH.IsMultiSlot(mso_reference) && IsSlotCompatibleAndFree(mso_reference, md, so)) {
          return !bTargetsInstanceModule ? EPasteAction.InsertBefore : EPasteAction.ReferenceBefore;
        }
      }
      //---end of rules reached: abort---
      return EPasteAction.Abort;
    }

    /// <summary>
    /// False when the slot has no declaration.
    /// </summary>
    static private bool HasOwnership(IModuleSlotObject mso, ESlotOwnership so) {
      IModuleSlotDecl decl = mso.Declaration;
      return null != decl && decl.Ownership == so;
    }


    /// <summary>
    /// Puts the pasted object back at its source parent and child index.
    /// </summary>
    private static void RestoreOldPos(IPastedObject2 po, int nProj) {
      po.ParentSVNodeGuid = po.SrcParentSVNodeGuid;
      po.PastePosition = po.SrcChildIndex;
    }


    // gdSibling is a node that already exists in another slot, and we want to paste before this node.
    // Index - where we want the pasted node to be relative to gdSibling
    private static void PasteBefore(IPastedObject po, int nProj, Guid gdSibling, int poIndex) {
      IMetaObjectStub mosObjSibling = OH.GetStub(nProj, gdSibling);
      po.ParentSVNodeGuid = mosObjSibling.ParentObjectGuid;
      // Example: a sibling at index 3 and a root third in the action list (poIndex 2) give paste
      // position 5.
      po.PastePosition = mosObjSibling.Index + poIndex;
    }
    // po node that we want to paste under gdParent slot
    private static void AppendReference(IStructuredView sv, Guid gdParent, Guid gdOldParent, String stTargetName) {
      // Adds under gdParent itself with index -1, while InsertReferenceBefore passes the sibling's
      // parent and index.
      InsertReference(sv, OH.GetStub(sv.ProjectHandle, gdParent), gdOldParent, stTargetName, -1);
    }


    /// <summary>
    /// Inserts the reference into the sibling's parent at the sibling's index.
    /// </summary>
    private static void InsertReferenceBefore(IStructuredView sv, Guid gdSibling, Guid gdOldParent, String stTargetName) {
      int nProj = sv.ProjectHandle;
      IMetaObjectStub mosObjSibling = OH.GetStub(nProj, gdSibling);
      IMetaObjectStub mosMIOParent = OH.GetParent(mosObjSibling);
      InsertReference(sv, mosMIOParent, gdOldParent, stTargetName, mosObjSibling.Index);
    }


    /// <summary>
    /// Creates a reference whose path leads from the instance owning mosParentObj to the instance
    /// owning gdOldParent and then to stTargetName. It adds the reference under mosParentObj with a
    /// unique name built from "Ref_" plus the target name; for example, target "B" gives the
    /// proposal "Ref_B".
    /// </summary>
    private static void InsertReference(IStructuredView sv, IMetaObjectStub mosParentObj, Guid gdOldParent, String stTargetName, int idx) {
      IObjectManager om = SystemInstances.ObjectMgr;
      int nProj = sv.ProjectHandle;
      //path of old target
      IMetaObjectStub mosTargetMIO = GenH.GetParentMIO(nProj, gdOldParent);
      IMetaObjectStub mosParentMIO = GenH.GetParentMIO(mosParentObj);
      DPath path = PathH.GetRelativePath(mosParentMIO, mosTargetMIO) + new DPath(stTargetName);
      //new object
      ModuleReferenceObject mro = new ModuleReferenceObject(path);
      ISVNode svnode = sv.GetNode(mosParentObj.ObjectGuid);
      String stProposal = "Ref_" + stTargetName;
      Guid gdOwner = default(Guid);
      String stName = om.GetUniqueName(
                       nProj, svnode.ObjectGuid, Common.GUID_VARDECLOBJECT,
                       stProposal, out gdOwner);
      svnode.AddObject(Guid.NewGuid(), mro, stName, idx);
    }


    /// <summary>
    /// Renames a pasted object only when the unique name differs by more than letter case; plain
    /// IPastedObject entries are left unchanged.
    /// </summary>
    private static void MakeNameUnique(int nProj, IPastedObject pob) {
      if(pob is IPastedObject2) {
        String stUniqueName = GetUniqueMIName(nProj, pob);
        if(!GenH.StrEqCI(pob.Name, stUniqueName)) {
          ((IPastedObject2)pob).ChangeName(stUniqueName);
        }
      }
    }


    private static string GetUniqueMIName(int nProj, IPastedObject po) {
      return GetUniqueMIName(nProj, po.ParentSVNodeGuid, po.Name);
    }


    /// <summary>
    /// An empty parent means top level and is passed to OH as a null target instance.
    /// </summary>
    private static string GetUniqueMIName(int nProj, Guid gdParent, string stNameBase) {
      IMetaObjectStub mosTarget = null;
      if (gdParent != Guid.Empty) {
        mosTarget = GenH.GetParentMIO(nProj, gdParent);
      }
      return OH.GetUniqueMIName(nProj, mosTarget, stNameBase);
    }

    /// <summary>
    /// Compatible means the slot has a declaration, its ownership matches so, and md's function
    /// block implements the declared type.
    /// </summary>
    private static bool IsSlotCompatible(IModuleSlotObject mso, IModule md, ESlotOwnership so) {
      ICompileInfo ci = CompileInfo.Singleton;
      IModuleSlotDecl decl = mso.Declaration;
      return null != decl && decl.Ownership == so && MDLH.ImplementsInterface(ci, md.FBDeclaration, decl.Type);
    }


    /// <summary>
    /// Adds the GenH.IsSlotFree check on top of IsSlotCompatible.
    /// </summary>
    private static bool IsSlotCompatibleAndFree(IModuleSlotObject mso, IModule md, ESlotOwnership so) {
      IModuleSlotDecl decl = mso.Declaration;
      return null != decl && IsSlotCompatible(mso, md, so) && GenH.IsSlotFree(mso, decl);
    }


    /// <summary>
    /// Subscribes to the new primary project's structure changes; a null new project subscribes
    /// nothing.
    /// </summary>
    private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject) {
      if(null != newProject) {
        //hook to projectstructure events of new project
        IProjectStructure ps = OH.OM.GetProjectStructure(newProject.Handle);
        ps.Changed += OnProjectStructureChanged;
      }
    }


    /// <summary>
    /// On module repository changes, redraws every node of the primary tree, reloads every open
    /// ModuleInstanceEditor, and refreshes the module dialog if it is visible.
    /// </summary>
    private void OnModuleDeclarationsChanged(IModuleRepository mrep) {
      IProject proj = Common.PrimaryProject();
      if(null == proj) return;
      INavigatorControl navi = GetNavi();
      if(null == navi) return;
      //update all nodes
      navi.UpdateNodes(Fun.ToArr(Fun.Map((ISVNode n)=>n.ObjectGuid, Guid.Empty, navi.AllSVNodes)));

      // update all ModuleInstanceEditors
      foreach(IEditorView iev in SystemInstances.Engine.Frame.GetEditorViews()) {
        if(iev is ModuleInstanceEditor && iev is IEditor) {
          ((IEditor)iev).Reload();
        }
      }
      if(ModuleDialog.Singleton.Visible) {
        ReloadModuleDialog(navi);
      }
    }


    /// <summary>
    /// Redraws the given nodes in the primary tree, but only if that tree belongs to
    /// nProjectHandle; a negative handle stands for the primary project.
    /// </summary>
    private void UpdateDecorations(int nProjectHandle, params Guid[] objectGuids) {
      //no prefiltering, because problem projects are sometimes not first opend project
      IProject proj = Common.PrimaryProject();
      if(nProjectHandle < 0 && null != proj) 
        nProjectHandle = proj.Handle;
      INavigatorControl control = GetNavi();
      if(null != control && control.ProjectHandle == nProjectHandle) {
        control.UpdateNodes(objectGuids);
      }
    }

    #endregion


    #region Events

    /// <summary>
    /// For each structure change, collects the guids whose decorations may have changed and the
    /// parents whose slot visibility may have changed, then applies both once to the primary tree
    /// with duplicates removed. Reference targets are paths, so adding, moving, renaming or
    /// removing an instance re-checks every reference whose absolute target starts with that
    /// instance's path.
    /// </summary>
    private void OnProjectStructureChanged(object sender, PSChangedEventArgs e) {
      IProject proj = Common.PrimaryProject();
      if(null == proj) return;
      //get objs to update and instances
      List<Guid> lUpdate = new List<Guid>();
      List<Guid> lParentsOfRemoved = new List<Guid>();//watch only removed instances and parent slots
      foreach(IPSChange psch in e.Changes) {
        IPSNode ipsn = psch.AffectedNode;
        switch (psch.Action) {
          case PSChangeAction.Added:
            ProcessAdded(lUpdate,ipsn);
            break;
          case PSChangeAction.ContentChanged:
            lUpdate.Add(ipsn.ObjectGuid);  //update what changed decoratorwise.
            // Only content changes of an instance can affect references or free slots.
            if(!IsModuleInstance(ipsn)) break;
            //---changed symbols can allow to resolve references: find all broken references---
            lUpdate.AddRange(ReferencesToSubtree(ipsn.ProjectHandle, GetModuleInstancePath(ipsn)));
            //---changed symbols can make slots free: find all free slots---
            lUpdate.AddRange(Fun.Map(mos => mos.ObjectGuid, Fun.Filter(OH.HasObjType<IModuleSlotObject>, 
                                                                       OH.EnumChildren(ipsn.ProjectHandle, ipsn.ObjectGuid))));
            break;
          case PSChangeAction.Moved:
            // A move is handled as a removal from the old parent plus an addition; without an
            // instance ancestor of the old parent, every reference in the project is refreshed.
            IPSMove psm = (IPSMove)psch;
            IPSNode oldParent = psm.OldParentNode;
            if(null != oldParent) {
              lParentsOfRemoved.Add(oldParent.ObjectGuid);
            }
            IModuleInstance mio = GetNextAncestorModuleInstance(oldParent);
            if(null == mio) { //move might make instance top-level
              lUpdate.AddRange(AllReferences(ipsn.ProjectHandle));
            } else {//move instance in hierarchy
              lUpdate.AddRange(ReferencesToSubtree(ipsn.ProjectHandle, GenH.GetInstancePath(mio)));
            }
            ProcessAdded(lUpdate, ipsn);
            break;
          case PSChangeAction.Removed:
            ProcessRemoved(ipsn, lUpdate, lParentsOfRemoved);
            break;
          case PSChangeAction.Renamed:
            IPSRename psr = (IPSRename)psch;
            if(IsModuleInstance(ipsn)) {
              //---renamed instances might resolve references---
              DPath path = GetModuleInstancePath(ipsn);
              // The old path is the new path with its last component swapped for the old name;
              // references to either path may change state.
              DPath oldPath = ReplaceLastComp(path, psr.OldName);
              lUpdate.AddRange(ReferencesToSubtree(ipsn.ProjectHandle, path));//could resolve broken reference
              lUpdate.AddRange(ReferencesToSubtree(ipsn.ProjectHandle, oldPath));//might remove reference
            }
            break;
        }
      }
      //apply decoration changes
      UpdateDecorations(proj.Handle, Fun.ToArr(Fun.Unique(lUpdate)));
      //update slot visibility
      UpdateSlotVisibilities(proj.Handle, lParentsOfRemoved);
    }


    /// <summary>
    /// Walks up from nd through GetParentNote until an existing module instance is found; returns
    /// null if there is none.
    /// </summary>
    private static IModuleInstance GetNextAncestorModuleInstance(IPSNode nd) {
      IPSNode ansc = Fun.Find(IsModuleInstance, Fun.IterateNull(nd, GetParentNote));
      if(null == ansc) return null;
      return ((IModuleInstance)ansc.GetObject(false));
    }


    private static bool IsModuleInstance(IPSNode nd) {
      return OH.Exists(nd.ProjectHandle, nd.ObjectGuid) && OH.HasObjType<IModuleInstance>(nd.ProjectHandle, nd.ObjectGuid);
    }


    /// <summary>
    /// Ends the upward walk at a node whose object no longer exists.
    /// </summary>
    private static IPSNode GetParentNote(IPSNode nd) {
      if(!OH.Exists(nd.ProjectHandle, nd.ObjectGuid)) return null;
      return nd.ParentNode;
    }


    /// <summary>
    /// Example: path a/b/c with "x" gives a/b/x.
    /// </summary>
    private static DPath ReplaceLastComp(DPath path, String st) {
      return new DPath(Fun.Join(Fun.TakeN(path.NumComponents - 1, path.Components), Fun.Tuple(st)));
    }


    private static DPath GetModuleInstancePath(IPSNode node) {
      IModuleInstanceObject mio = (IModuleInstanceObject)node.GetObject(false);
      return GenH.GetInstancePath(mio);
    }
      


    /// <summary>
    /// Added instances may resolve references to their path. An added instance or reference inside
    /// a single slot also refreshes that slot's node, since filling the slot changes its
    /// visibility.
    /// </summary>
    private static void ProcessAdded(List<Guid> lUpdate, IPSNode ipsn) {
      IMetaObjectStub mosAdded = OH.GetStub(ipsn.ProjectHandle, ipsn.ObjectGuid);
      if(OH.HasObjType<IModuleInstanceObject>(mosAdded)) { 
        //---added instances can resolve references---
        lUpdate.AddRange(ReferencesToSubtree(ipsn.ProjectHandle, GetModuleInstancePath(ipsn)));
      }
      //---added objects might have removed orphan slots---
      if(mosAdded.ParentObjectGuid != Guid.Empty) {
        if(OH.HasObjType<IModuleInstanceObject>(mosAdded) || OH.HasObjType<IModuleReferenceObject>(mosAdded)) {
          IObject objSlot = OH.Resolve<IObject>(mosAdded);
          IModuleSlotObject mso = OH.GetSlot(objSlot);
          if(null != mso && !OH.IsMultiSlot(mso)) {
            lUpdate.Add(mso.MetaObject.ObjectGuid);
          }
        }
      }
    }


    /// <summary>
    /// For a removed instance, references into its subtree are refreshed, and the parent of the
    /// removed object is queued for a slot visibility check. Returns early when the object no
    /// longer has a meta object.
    /// </summary>
    private static void ProcessRemoved(IPSNode node, List<Guid> lUpdate, IList<Guid> lParentsOfRemoved) {
      IObject obj = node.GetObject(false);
      IMetaObject mo = obj.MetaObject;
      if(null == mo) return;//obj already removed. Add/Remove is balanced so this should not happen
      int nProj = mo.ProjectHandle;
      if(OH.HasObjType<IModuleInstanceObject>(mo)) {
        //---Instance removed: downgrade referenced to errors---
        IModuleInstance mi = (IModuleInstance)obj;
        lUpdate.AddRange(ReferencesToSubtree(nProj, GenH.GetInstancePath(mi)));
      }
      //---removed instances or references might allow slot removal---
      if((mo.ParentObjectGuid != Guid.Empty) && OH.HasObjType<IModuleInstanceObject>(mo) || OH.HasObjType<IModuleReferenceObject>(mo)) {
        lParentsOfRemoved.Add(mo.ParentObjectGuid);
      }
    }


    /// <summary>
    /// Each queued parent is visited once, and only if it still exists.
    /// </summary>
    private void UpdateSlotVisibilities(int nProj, IEnumerable<Guid> lParentsOfRemoved) {
      foreach(Guid gdObj in Fun.Unique(lParentsOfRemoved)) {
        if(OH.Exists(nProj,gdObj)) {
          UpdateSlotVisibility(OH.GetStub(nProj,gdObj));
        }
      }
    }


    private static IEnumerable<Guid> AllReferences(int nProj) {
      return Fun.Map(mos => mos.ObjectGuid, Guid.Empty, OH.EnumAllTS<IModuleReferenceObject>(nProj));
    }


    /// <summary>
    /// Every reference in the project whose absolute target starts with pathInstanceAbs, compared
    /// component by component without regard to case.
    /// </summary>
    private static IEnumerable<Guid> ReferencesToSubtree(int nProj, DPath pathInstanceAbs) {
      return Fun.Map(o => o.MetaObject.ObjectGuid, Guid.Empty,
              Fun.Filter(mro => IsSuffix(pathInstanceAbs, GetAbsTargetPath(mro)), OH.EnumAllT<IModuleReferenceObject>(nProj)));
    }

    /// <summary>
    /// True when each component of p1 matches the component at the same position of p2, ignoring
    /// case, so p1 is a leading part of p2. Example: A/B against A/B/C is true, A/C against A/B/C
    /// is false, and a longer p1 is always false.
    /// </summary>
    private static bool IsSuffix(DPath p1, DPath p2) {
      if(p1.NumComponents > p2.NumComponents) return false;
      for(int i = 0; i != p1.NumComponents; ++i) {
        if(!GenH.StrEqCI(p1[i], p2[i])) return false;
      }
      return true;
    }


    /// <summary>
    /// Absolute target of a reference: the path of its owning instance joined with its relative
    /// target path.
    /// </summary>
    private static DPath GetAbsTargetPath(IModuleReferenceObject mro) {
      IModuleInstance miParent = OH.GetParentInstance(mro);
      DPath instancePath = GenH.GetInstancePath(miParent);
      DPath targetPath = new DPath(mro.TargetPath, '/');
      return JoinPaths(instancePath, targetPath);
    }


    /// <summary>
    /// Each leading ".." in the target drops the last component of the parent path. Example: parent
    /// A/B/C with ../../X gives A/X. A ".." beyond the parent's length stays in the result, so
    /// parent A with ../../X gives ../X.
    /// </summary>
    private static DPath JoinPaths(DPath pathParentAbs, DPath pathTargetRel) {
      int count = pathParentAbs.NumComponents;
      int i = 0;
      while (count != 0 && i != pathTargetRel.NumComponents && pathTargetRel[i] == "..") {
        --count;//ignore components of parent path
        ++i;    //ignore components of target path
      }
      return new DPath(Fun.Join(Fun.TakeN(count, pathParentAbs.Components), Fun.DropN(i, pathTargetRel.Components)));
    }


    /// <summary>
    /// Redraws the empty single slots of an instance so FilterCallback can decide their visibility
    /// again; parents that are not instances are ignored.
    /// </summary>
    private void UpdateSlotVisibility(IMetaObjectStub mosParent) {
      INavigatorControl navi = GetNavi();
      if(null == navi) return;
      if(OH.HasObjType<IModuleInstanceObject>(mosParent)) {
        Guid[] gdsToUpdate = Fun.ToArr(
                               Fun.Map(mso => ((IObject)mso).MetaObject.ObjectGuid, Guid.Empty,
                                 Fun.Filter(mso_ => !OH.IsMultiSlot(mso_) && mso_.NumConnections == 0,
                                        OH.EnumChildrenT<IModuleSlotObject>(mosParent))));
        navi.UpdateNodes(gdsToUpdate);
      }
    }
    #endregion


    #region helpers
    
    /// <summary>
    /// Tree of the primary project; with no primary project, the search uses handle -1.
    /// </summary>
    public static INavigatorControl GetNavi() {
      return GetNavi(Common.PrimaryProject()!= null ? Common.PrimaryProject().Handle:-1);
    }


    /// <summary>
    /// Prunes collected entries using a copy of the list, then returns the first live view whose
    /// project handle equals nProj, or null.
    /// </summary>
    public static INavigatorControl GetNavi(int nProj) {
      IList<WeakReference> cp = new List<WeakReference>(s_createdViews);
      foreach(WeakReference wr in cp) {
        if(null == wr.Target) {
          s_createdViews.Remove(wr);
        }
      }
      WeakReference res = Fun.Find(wr=> (wr.Target as INavigatorControl).ProjectHandle == nProj, s_createdViews);
      if(null == res) return null;
      return res.Target as INavigatorControl;
    }


    /// <summary>
    /// Copies the navigator's selection to its project, if the project handle still resolves.
    /// </summary>
    private static void UpdateGlobalSelection(INavigatorControl navi) {
      if(null != navi) {
        IProjects projmgr = SystemInstances.Engine.Projects;
        IProject proj = projmgr.GetProjectByHandle(navi.ProjectHandle);
        if(null != proj) {
          proj.SelectedSVNodes = navi.SelectedSVNodes;
        }
      }
    }


    /// <summary>
    /// Focuses the primary tree and selects only the node for gdObj, or clears the selection when
    /// the object has no node.
    /// </summary>
    public static void SelectObject(Guid gdObj) {
      INavigatorControl navi = GetNavi();
      if(null != navi) {
        navi.Focus();
        IStructuredView sv = CmdH.GetStructuredView(navi);
        ISVNode node = sv.GetNode(gdObj);
        navi.SelectedSVNodes =  null != node 
                                  ? new ISVNode[] { node } 
                                  : new ISVNode[0];
      }
    }
    #endregion

    /// <summary>
    /// Result of InterceptPaste; OnSVNodesPastingInterception applies each value, and Abort cancels
    /// the whole paste.
    /// </summary>
    private enum EPasteAction {
      Abort,
      Append,
      InsertBefore,
      AppendReference,
      ReferenceBefore,
      ReplaceReferenceBefore
    }

    /// <summary>
    /// Command category whose commands also appear in the tree's context menu, as checked by
    /// ContextMenuCallback.
    /// </summary>
    private static readonly Guid SUBVERSION_CMD_CATEGORY = new Guid("{F97816FB-9F91-402c-A0D2-FB803DE26D2E}");
  }
}
