using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
  /// <summary>
  /// Contains arguments for the active generator.
  /// </summary>
  internal class GenArgs : IGeneratorArgs
  {
    /// <summary>
    /// Immutable bundle of the values a generator run needs; every field is set once in the
    /// constructor.
    /// </summary>
    private int m_nProj;
    private ICompileInfo m_ci;
    private IModuleRepository m_mrep;
    private ILogger m_log;
    private IProgressCallback m_cb;
    private IUndoManager m_um;
    private IGeneratorSettings m_settings;

    public GenArgs(int nProj, ICompileInfo ci, IModuleRepository mrep, ILogger log, IProgressCallback cb, IUndoManager um, IGeneratorSettings settings)
    {
      m_nProj = nProj;
      m_ci = ci;
      m_mrep = mrep;
      m_log = log;
      m_cb = cb;
      m_um = um;
      m_settings = settings;
    }

    public int ProjectHandle
    {
      get { return m_nProj; }
    }

    public ICompileInfo CompileInfo
    {
      get { return m_ci; }
    }

    public IModuleRepository Repository
    {
      get { return m_mrep; }
    }

    public ILogger Logger
    {
      get { return m_log; }
    }

    public IProgressCallback ProgressCB
    {
      get { return m_cb; }
    }

    public IUndoManager UndoManager
    {
      get { return m_um; }
    }

    public IGeneratorSettings Settings
    {
      get { return m_settings; }
    }
  }

  /// <summary>
  /// The category for all MTree related commands.
  /// </summary>
  [TypeGuid("{42645D08-79C8-4c26-8194-D34A74605945}")]
  public class MTreeCommandCategory : ICommandCategory
  {
    public string Text
    {
      get { return Strings.CmdCat_MTree_Name; }
    }

    public string Description
    {
      get { return Strings.CmdCat_MTree_Desc; }
    }

    public static Guid TheGuid
    {
      get { return OH.TypeGuid<MTreeCommandCategory>(); }
    }
  }

  /// <summary>
  /// Helper functionns for the module tree commands.
  /// </summary>
  static class CmdH
  {
    /// <summary>
    /// Whether the primary project holds module instances or module declarations (the commands'
    /// visibility, found without the cache that CommandVisibility keeps).
    /// </summary>
    internal static bool CmdsVisibleInMenu()
    {
      IProject prj = Common.PrimaryProject();
      if (prj == null)
        return false;
      return HasProjectModuleInstances(prj.Handle) || HasProjectModuleDeclarations(prj.Handle);
    }

    /// <summary>
    /// Returns default(T) unless exactly one node is selected, so both an empty selection and a
    /// multiple selection count as "nothing selected".
    /// </summary>
    internal static T GetSelObj<T>()
    {
      IEnumerable<T> objs = GetSelObjs<T>();

      int iCount = Fun.Count(objs);
      if (iCount != 1)
        return default(T);

      return Fun.First(objs);
    }

    /// <summary>
    /// Return the navigatorcontrol if it show the active view, else null.
    /// </summary>
    public static INavigatorControl ModuleTreeIfActiveView()
		{
			IFrame frame = SystemInstances.Engine.Frame;
      if (frame != null)
			{
				INavigatorControl navi = frame.ActiveView as INavigatorControl;
				// Only a navigator that shows the module tree counts; other navigator views are
				// ignored.
				if (navi != null && navi.StructuredViewGuid == ModuleTreeFactory.TheGuid)
					return navi;
			}
			return null;
		}

    /// <summary>
    /// Return the structured view for a module-tree navigator.
    /// </summary>
    public static IStructuredView GetStructuredView(INavigatorControl navi)
    {
      return OH.OM.GetStructuredView(navi.ProjectHandle, navi.StructuredViewGuid);
    }


    /// <summary>
    /// Return true if the module-tree is active and editable (i.e. not read-only).
    /// </summary>
    public static bool ModuleTreeActiveAndWritable()
    {
      INavigatorControl navi = ModuleTreeIfActiveView();
      return navi != null && !navi.ReadOnly;
    }

    #region Selection Helpers

    /// <summary>
    /// Get all mtree nodes matching a certain type, iff all nodes are of said type.
    /// </summary>
    internal static IEnumerable<T> GetSelObjs<T>()
    {
      INavigatorControl navi = ModuleTreeIfActiveView();
      if (navi != null)
      {
        ISVNode[] sel = navi.SelectedSVNodes;

        // All-or-nothing: a single node of another type makes the whole result empty, and an empty
        // selection passes ForAll and gives an empty map.
        if (Fun.ForAll(sel, n => typeof(T).IsAssignableFrom(n.ObjectType)))
          return Fun.Map(n => (T)n.GetObjectToRead().Object, sel);
      }
      // Never returns null; callers can always enumerate the result.
      return Fun.Tuple(new T[] { });
    }

    internal static IModuleSlotObject GetSelectedSlotObject()
    {
      return CmdH.GetSelObj<IModuleSlotObject>();
    }

    internal static IModuleInstanceObject GetSelectedModuleInstanceObject()
    {
      return CmdH.GetSelObj<IModuleInstanceObject>();
    }

    internal static IModuleReferenceObject GetSelectedRefObject()
    {
      return CmdH.GetSelObj<IModuleReferenceObject>();
    }
    #endregion

    /// <summary>
    /// Execute a standard command.
    /// </summary>
    public static void ExecuteStandardCommand(Guid gdCmd, bool bContextMenu)
    {
      ICommandManager cm = SystemInstances.Engine.CommandManager;
      ICommandManager2 cm2 = cm as ICommandManager2;
      ICommandManager3 cm3 = cm as ICommandManager3;
      IStandardCommand scmd = cm.GetCommand(gdCmd) as IStandardCommand;
      if (scmd == null)
        throw new ArgumentException("Unknown command");
      bool enabled = false;
      bool visible = false;
      // Prefers the manager's own enabled and visibility checks when it supports ICommandManager3;
      // otherwise asks the command itself.
      if (cm3 != null)
      {
        enabled = cm3.GetCommandEnabled(gdCmd);
        visible = cm3.IsCommandVisible(gdCmd, bContextMenu);
      }
      else
      {
        enabled = scmd.Enabled;
        // This fallback always checks context-menu visibility and ignores bContextMenu.
        visible = scmd.IsVisible(true);
      }
      if (enabled && visible)
      {
        // Without ICommandManager2, the command runs directly from its own batch arguments, and a
        // null argument array skips execution.
        if (cm2 != null)
          cm2.ExecuteStandardCommand(gdCmd, bContextMenu);
        else
        {
          string[] batch = scmd.CreateBatchArguments();
          if (batch != null)
            scmd.ExecuteBatch(batch);
        }
      }
    }

    public static EModuleSlotObjFlags ToggleFlag(EModuleSlotObjFlags flags, EModuleSlotObjFlags flag)
    {
      // Only clears or sets the bits in flag. For a multi-bit flag that is partly set, the test is
      // non-zero, so all its bits are cleared.
      if ((flags & flag) == 0)
        return flags | flag;
      else
        return flags & ~flag;
    }

    /// <summary>
    /// Return true if a slot-object is 'empty' (dataless and optional).
    /// </summary>
    public static bool IsEmptyOptSlot(IModuleSlotObject mso)
    {
      // An optional slot (MinConnections 0) with no connections; a null slot or a slot without a
      // declaration is never empty.
      return mso != null && mso.Declaration != null && mso.Declaration.MinConnections == 0 && mso.NumConnections == 0;
    }

    /// <summary>
    /// Save all modified open editors.
    /// </summary>
    public static void SaveAllOpenEditors()
    {
      IEngine engine = SystemInstances.Engine;
      foreach (IEditor editor in engine.EditorManager.GetEditors())
        editor.Save(true);
    }

    /// <summary>
    /// Return true if the module-tree command is visible in a context menu.
    /// </summary>
    public static bool IsVisibleInContextMenu()
    {
      return ModuleTreeActiveAndWritable();
    }

    /// <summary>
    /// Open an editor for a metaobject.
    /// </summary>
    public static void EditObject(IMetaObjectStub mos, long lPos, int iLen)
    {
      Guid fact = GetDefaultEditorViewFactory(mos);
      IEditorView editor = SystemInstances.Engine.Frame.OpenEditorView(mos, fact, null);
      // An lPos of -1 means "open only"; any other value selects iLen characters at that position.
      if (lPos != -1)
        editor.Select(lPos, iLen);
    }

    /// <summary>
    /// Return the default editor view factory for the metaobject.
    /// </summary>
    private static Guid GetDefaultEditorViewFactory(IMetaObjectStub mos)
    {
      IViewFactoryManager mgr = SystemInstances.Engine.Frame.ViewFactoryManager;
      return mgr.GetDefaultEditorViewFactory(mos.ObjectType, mos.EmbeddedObjectTypes);
    }

    /// <summary>
    /// Return true if the ModuleTree is visible in form of a frame.
    /// </summary>
    public static bool ModuleTreeVisible()
    {
      IFrame5 frame = SystemInstances.Engine.Frame as IFrame5;
      INavigatorControl mtreeNavi = ModuleTreeFactory.GetNavi();
      // IsVisible is only available on IFrame5; older frames report the tree as not visible.
      return mtreeNavi != null && frame != null && frame.IsVisible(mtreeNavi);
    }

    public static bool HasProjectModuleInstances(int nProj)
    {
      // Top-level instances are enough: any instance in the project implies at least one top-level
      // one.
      return !Fun.IsEmpty(GenH.GetToplevelU(nProj));
    }

    public static bool HasProjectModuleDeclarations(int nProj)
    {
      return !Fun.IsEmpty(OH.EnumAllTS<IModuleDeclObject>(nProj));
    }
  }
}
