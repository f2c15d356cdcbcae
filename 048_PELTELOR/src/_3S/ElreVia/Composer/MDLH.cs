/*
 * Builds tree models of modules and module instances through the ITreeOfItems and ITreeItem
 * interfaces. TreeOfModules lists repository modules either flat and sorted by name, or as nested
 * category nodes that ModuleCategoryItem derives from each module's '|'-separated category.
 * TreeOfInstances groups the project's top-level module instances by application into
 * ApplicationItem nodes, which expand into ModuleInstanceItem nodes and then recursively into
 * submodules. Each item carries the project handle, interface type or slot it was built with, and
 * children are built again on each GetChildren call. MDLH supplies the slot, interface and
 * reference lookups, and ModuleMetaDataModel holds one module's descriptive data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Composer
{
  //##################################################################################################

  #region MDLH Module Helpers
  static class MDLH
  {
    /// <summary>
    /// Walks from the slot's stub up to the root stub, resolves that root as a module instance and
    /// returns that instance's home location, so the root is expected to be a module instance.
    /// </summary>
    public static string GetHomeLocOfSlot(IModuleSlotObject mso)
    {
      IMetaObjectStub           stRoot = OH.FindRoot(OH.GetStub(mso));
      IModuleInstanceObject     mio    = OH.Resolve<IModuleInstanceObject>(stRoot);
      return GenH.GetHomeLocationTL(mio);
    }//GetHomeLocOfSlot()

    /// <summary>
    /// Filters the repository lazily, so nothing is evaluated until enumeration and each
    /// enumeration re-reads AllModules; ci must stay usable while the result is consumed.
    /// </summary>
    public static IEnumerable<IModule> CompatibleModules(ICompileInfo ci, IIECUserDefType itfType)
    {
      IDecl dclItf = (itfType == null ? null : DeclFromType(ci, itfType));

      foreach (IModule md in ModuleRepository.Singleton.AllModules)
      {
        // With no interface declaration only modules that have ToplevelInfo qualify; with one only
        // modules lacking ToplevelInfo whose FB declaration implements it qualify. If DeclFromType
        // finds nothing, dclItf is null and the first rule applies even though a type was given.
        if (   (dclItf == null && md.ToplevelInfo != null)
            || (dclItf != null && md.ToplevelInfo == null && ci.ImplementsInterface(md.FBDeclaration, dclItf)))
          yield return md;
      }
    }//CompatibleModules()

    /// <summary>
    /// Looks the declaration up by the type's name within the project the type's position belongs
    /// to, passing Guid.Empty as the second argument; the result may be null when no declaration
    /// matches.
    /// </summary>
    public static IDecl DeclFromType(ICompileInfo ci, IIECUserDefType t)
    {
      return ci.FindDeclaration(t.Pos.ProjectHandle, Guid.Empty, t.Name);
    }//DeclFromType()

    /// <summary>
    /// Returns false when the type has no declaration, so ci.ImplementsInterface is only ever
    /// called with a found declaration.
    /// </summary>
    public static bool ImplementsInterface(ICompileInfo ci, IDecl dclDerived, IIECUserDefType t)
    {
      IDecl dclType = DeclFromType(ci, t);
      return dclType != null && ci.ImplementsInterface(dclDerived, dclType);
    }//ImplementsInterface()

    /// <summary>
    /// Case-insensitive ordering of two instances by instance name, in the shape of a comparison
    /// delegate.
    /// </summary>
    static int CmpInstName(IModuleInstanceObject mio1, IModuleInstanceObject mio2)
    {
      return GenH.StrCmpCI(mio1.InstanceName, mio2.InstanceName);
    }//CmpInstName()

    /// <summary>
    /// True when any module reference child of the slot targets an instance with the given GUID;
    /// references whose Target is null never match.
    /// </summary>
    public static bool HasReference(this IModuleSlotObject mso, Guid gd)
    {
      return Fun.Exists<IModuleReferenceObject>(OH.EnumChildrenT<IModuleReferenceObject>(mso), mro => {IModuleInstance mi = mro.Target; return mi != null && mi.InstanceGuid == gd;} );
    }//HasReference()
  }//MDLH
  #endregion MDLH Module Helpers


  //##################################################################################################

  #region ModuleMetaDataModel
  public class ModuleMetaDataModel
  {
    private System.Drawing.Icon m_ico;
    private string              m_stName;
    private string              m_stDesc;
    private string              m_stCategory;
    private string              m_stSource;
    private Version             m_version;
    private string              m_stCompany;

    /// <summary>
    /// Copies all values at construction, so later changes to the module or its library are not
    /// reflected. Source, version and company come from the project owning the module's FB
    /// declaration; if that project handle no longer exists they fall back to "&lt;UNKNOWN&gt;" and
    /// version 0.0.0.0.
    /// </summary>
    public ModuleMetaDataModel(IModule md)
    {
      m_ico      = md.MetaData.LargeIcon;
      m_stName   = md.ModuleName;
      m_stDesc   = md.MetaData.Description;
      m_stCategory = md.MetaData.Category;
      int nProj  = md.FBDeclaration.Pos.ProjectHandle;
      if (OH.ProjectExists(nProj))
      {
        IProject prj  = LibH.GetProjectFromHandle(nProj);
        m_stSource    = prj.Id;
        m_version     = LibH.GetLibVersion(prj);
        m_stCompany   = LibH.GetLibCompany(prj);
      } 
      else
      {
        m_stSource    = "<UNKNOWN>";
        m_version     = new Version(0,0,0,0);
        m_stCompany   = "<UNKNOWN>";
      }//else
    }//c'tor

    public System.Drawing.Icon Icon     { get {return m_ico;}}
    public string Name                  { get {return m_stName;}}
    public string Desc                  { get {return m_stDesc;}}
    public string Category              { get {return m_stCategory;}}
    public string Source                { get {return m_stSource;}}
    public Version Version              { get {return m_version;}}
    public string Company               { get {return m_stCompany;}}
  }//class ModuleMetaDataModel
  #endregion ModuleMetaDataModel

  //##################################################################################################

  #region TreeOfModules
  class TreeOfModules : ITreeOfItems
  {
    private int                         m_nProj;
    private IEnumerable<IModule>        m_modules;
    private bool                        m_bUseCategories;
    private IIECUserDefType             m_ItfType; 

    public TreeOfModules(int nProj, IEnumerable<IModule> modules, bool bUseCategories, IIECUserDefType itfType)
    {
      m_nProj           = nProj;
      m_modules        = modules;
      m_bUseCategories  = bUseCategories;
      m_ItfType         = itfType;
    }//c'tor

    /// <summary>
    /// Starts the category tree at the empty path, i.e. level 0; the flat alternative wraps every
    /// module in a ModuleItem sorted case-insensitively by module name. m_modules is enumerated
    /// anew on every call.
    /// </summary>
    public IEnumerable<ITreeItem> GetItems()
    {
      if (m_bUseCategories)
        return ModuleCategoryItem.GetTreeItems(m_nProj, DPath.Empty, m_modules, m_ItfType);
      else
        return Utilities.Fun.Map<IModule, ITreeItem>(md => {return new ModuleItem(m_nProj, md, m_ItfType);},  Fun.Sorted(CmpModules,  m_modules));
    }//GetItems()

    public static int CmpModules(IModule md1, IModule md2)
    {
      return GenH.StrCmpCI(md1.ModuleName, md2.ModuleName);
    }//CmpModules()

    public IIECUserDefType ItfType { get { return m_ItfType; } }
  }//class TreeOfModules
  #endregion TreeOfModules

  //##################################################################################################

  #region ModuleCategoryItem
  class ModuleCategoryItem : ITreeItem
  {
    #region Internals
    /// <summary>
    /// Orders and groups modules by the first component of their category that remains after
    /// skipping the m_iLevel components already consumed by enclosing category nodes.
    /// </summary>
    class Cat
    {
      private int m_iLevel;

      public Cat(int iLevel)
      {
        m_iLevel = iLevel;
      }//c'tor

      public bool Equiv(IModule md1, IModule md2)
      {
        return Cmp(md1, md2) == 0;
      }//Equiv()

      /// <summary>
      /// Orders whole partitions by their first member, which is sufficient because every member of
      /// a partition is equivalent under Cmp; lists must be non-empty.
      /// </summary>
      public int CmpList(IList<IModule> l1, IList<IModule> l2)
      {
        return Cmp(l1[0], l2[0]);
      }//CmpList()

      /// <summary>
      /// Two modules with remaining category components compare by the first one,
      /// case-insensitively; a module with none sorts after one with some, and two with none are
      /// equal, so uncategorized modules form one group placed last.
      /// </summary>
      public int Cmp(IModule m1, IModule m2)
      {
        DPath dp1 = GetRelCat(m1);
        DPath dp2 = GetRelCat(m2);
        if (dp1.NumComponents != 0 && dp2.NumComponents != 0)
          return GenH.StrCmpCI(dp1[0], dp2[0]);
        else if (dp2.NumComponents != 0)
          return 1;
        else if (dp1.NumComponents != 0)
          return -1;
        else
          return 0;
      }//Cmp()

      /// <summary>
      /// Splits the category at '|' and drops the first m_iLevel components, e.g. "IO|Analog|In" at
      /// level 1 gives "Analog|In"; at a level past the end the result has no components.
      /// </summary>
      public DPath GetRelCat(IModule md)
      {
        DPath dp = new DPath(md.MetaData.Category, '|');
        return new DPath(Fun.DropN(m_iLevel, dp.Components));
      }//GetRelCat()
    }//Cat~class
    #endregion Internals

    private int m_nProj;
    private DPath m_catPath;
    private IEnumerable<IModule> m_modules;
    private IIECUserDefType m_ItfType;

    public ModuleCategoryItem(int nProj, DPath catPath, IEnumerable<IModule> modules, IIECUserDefType itfType)
    {
      m_nProj    = nProj;
      m_catPath  = catPath;
      m_modules  = modules;
      m_ItfType  = itfType;
    }//c'tor

    public DPath Category                   { get { return m_catPath; } }
    /// <summary>
    /// Loads the icon on every access rather than caching it.
    /// </summary>
    public System.Drawing.Icon Icon         { get { return MiscHelpers.LoadIcon("Category.ico"); } }
    /// <summary>
    /// Displays only the last component of the full path, e.g. "Analog" for path IO|Analog.
    /// </summary>
    public string Name                      { get { return Fun.Last<string>(m_catPath.Components); } }
    public string Type                      { get { return ""; } }
    public bool Selectable                  { get { return false; } }

    public IList<ITreeItem> GetChildren()
    {
      return GetTreeItems(m_nProj, m_catPath, m_modules, m_ItfType);
    }//GetChildren()

    public IIECUserDefType ItfType { get { return m_ItfType; } }

    /// <summary>
    /// The level is the number of components already in catPath. Modules are partitioned by first
    /// relative category component and the partitions sorted with Cmp. A partition with no
    /// remaining category becomes module leaves sorted by name at this level; any other becomes one
    /// subcategory node with path catPath + that component, holding only that partition's modules.
    /// Example at the root with categories "IO|Analog", "IO|Digital" and "": one "IO" node, then
    /// the uncategorized leaves; expanding "IO" at level 1 yields "Analog" and "Digital".
    /// </summary>
    static public IList<ITreeItem> GetTreeItems(int nProj, DPath catPath,  IEnumerable<IModule> modules, IIECUserDefType itfType)
    {
      Cat cat = new Cat(catPath.NumComponents);
      var pmods = Fun.Partition<IModule>(cat.Equiv, modules);
      List<ITreeItem> items = new List<ITreeItem>();
      foreach (IList<IModule> inst in Fun.Sorted(cat.CmpList, pmods))
      {
        DPath dpRel = cat.GetRelCat(inst[0]);
        if (dpRel.NumComponents == 0)
          foreach (IModule md in Fun.Sorted(TreeOfModules.CmpModules, inst))
            items.Add(new ModuleItem(nProj, md, itfType));
        else
          items.Add(new ModuleCategoryItem(nProj, catPath + dpRel[0], inst, itfType));
      }//foreach
      return items;
    }//GetTreeItems()
  }//class ModuleCategoryItem
  #endregion ModuleCategoryItem

  //##################################################################################################

  #region ModuleItem
  class ModuleItem: ITreeItem
  {
    private int                 m_nProj;
    private IModule             m_md;
    private IIECUserDefType     m_ItfType;

    public ModuleItem(int nProj, IModule md, IIECUserDefType itfType)
    {
      m_nProj  = nProj;
      m_md     = md;
      m_ItfType = itfType;
    }//c'tor

    public System.Drawing.Icon Icon         { get { return m_md.MetaData.SmallIcon; } }
    public string Name                      { get { return m_md.ModuleName; } }
    public string Type                      { get { return GenH.GetQualifiedModulePath(m_nProj, m_md); }  }
    public bool Selectable                  { get { return true; } }
    /// <summary>
    /// Modules are leaves, so an empty list is returned.
    /// </summary>
    public IList<ITreeItem> GetChildren()   { return Fun.Tuple<ITreeItem>(); }
    public IModule Module                   { get { return m_md;} }
    public IIECUserDefType ItfType          { get { return m_ItfType;} }
  }//class ModuleItem
  #endregion ModuleItem

  //##################################################################################################

  #region TreeOfInstances
  class TreeOfInstances : ITreeOfItems
  {
    private IModuleSlotObject m_mso;

    public TreeOfInstances(IModuleSlotObject mso)
    {
      m_mso = mso;
    }//c'tor

    /// <summary>
    /// Partitions the top-level instances of the slot's project into groups belonging to the same
    /// application and makes one ApplicationItem per group, using the first instance of a group for
    /// its module and home location.
    /// </summary>
    public IEnumerable<ITreeItem> GetItems()
    {
      string     stDfltLoc = MDLH.GetHomeLocOfSlot(m_mso);
      IModuleRepository mrep = ModuleRepository.Singleton;
      var tl = GenH.GetToplevel(m_mso.MetaObject.ProjectHandle);
      var parts = Fun.Partition(GenH.SameApp(mrep), tl);
      Fun.Find(mis => { IModule md = mrep.Find(mis[0].ModulePath); return GenH.IsInPoolTL(md, mis[0]); }, parts);
      var items = new List<ITreeItem>();
      foreach(var l in parts)
      {
        IModule md = mrep.Find(l[0].ModulePath);
        string gt = GenH.GetHomeLocationTL(md, l[0]);
        // Counts the application as local when the group has no home location, either location is
        // "POU Pool", or both locations match case-insensitively; this flag travels down to every
        // instance node and feeds the compatibility check.
        bool bLocal = gt == "" 
                      || GenH.StrEqCI("POU Pool", gt) 
                      || GenH.StrEqCI("POU Pool", stDfltLoc) 
                      || GenH.StrEqCI(stDfltLoc, gt);
        // Only the displayed name is replaced; bLocal was already computed from the empty value.
        if (gt == "") gt = Strings.Dlg_Module_NoAppMapped;
        items.Add(new ApplicationItem(gt, bLocal, m_mso, l));
      }//foreach
      return items;
    }//GetItems()
  }//class TreeOfInstances
  #endregion TreeOfInstances

  //##################################################################################################

  #region ApplicationItem
  class ApplicationItem : ITreeItem
  {
    private string                          m_stName;
    private bool                            m_bLocalApp;
    private IModuleSlotObject               m_mso;
    private IEnumerable<IModuleInstance>    m_tl;

    public ApplicationItem(string stName, bool bLocalApp, IModuleSlotObject mso, IEnumerable<IModuleInstance> tl)
    {
      m_stName    = stName;
      m_bLocalApp = bLocalApp;
      m_mso       = mso;
      m_tl        = tl;
    }//c'tor

    public System.Drawing.Icon Icon         { get { return MiscHelpers.LoadIcon("ApplicationSmall.ico"); } }
    public string Name                      { get { return m_stName; } }
    public string Type                      { get { return ""; } }
    public bool Selectable                  { get { return false; } }

    /// <summary>
    /// Casts each instance to IModuleInstanceObject, so an instance not implementing it raises
    /// InvalidCastException; every child shares this node's slot and local flag.
    /// </summary>
    public IList<ITreeItem> GetChildren()
    {
      List<ITreeItem> lst = new List<ITreeItem>();
      foreach(IModuleInstance mi in m_tl)
      {
        IModuleInstanceObject mio = (IModuleInstanceObject)mi;
        lst.Add(new ModuleInstanceItem(m_bLocalApp, m_mso, mio));
      }//foreach
      return lst;
    }//GetChildren()
  }//class ApplicationItem
  #endregion ApplicationItem

  //##################################################################################################

  #region ModuleInstanceItem
  class ModuleInstanceItem : ITreeItem
  {
    private bool                            m_bLocalApp;
    private IModuleSlotObject               m_mso;
    private IModuleInstanceObject           m_mio;

    public ModuleInstanceItem(bool bLocalApp, IModuleSlotObject mso, IModuleInstanceObject mio)
    {
      m_bLocalApp = bLocalApp;
      m_mso       = mso;
      m_mio       = mio;
    }//c'tor

    /// <summary>
    /// Takes the icon from the metadata of the module the instance was created from.
    /// </summary>
    public System.Drawing.Icon Icon         { get { return m_mio.MetaData.MetaData.SmallIcon; } }
    public string Name                      { get { return m_mio.InstanceName; } }
    public string Type                      { get { return GenH.GetQualifiedModulePath(m_mio.MetaObject.ProjectHandle, m_mio.MetaData); } }
    public IModuleSlotDecl SlotDecl         { get { return m_mso.Declaration; } }
    /// <summary>
    /// Recomputed on every access through ModuleH.IsCompatibleModuleInstance, so it follows the
    /// slot and instance state at the time of the call.
    /// </summary>
    public bool Selectable                  { get { return IsSelectable(m_bLocalApp, m_mso, m_mio); } }

    /// <summary>
    /// Recurses one level per call into submodules, passing the same slot and local flag so nested
    /// instances are judged against the same slot.
    /// </summary>
    public IList<ITreeItem> GetChildren()
    {
      List<ITreeItem> lst = new List<ITreeItem>();
      foreach(IModuleInstance mi in GenH.Submodules(m_mio))
      {
        IModuleInstanceObject mio = (IModuleInstanceObject)mi;
        lst.Add(new ModuleInstanceItem(m_bLocalApp, m_mso, mio));
      }//foreach
      return lst;
    }//GetChildren()
    public IModuleInstanceObject Instance { get { return m_mio; } }

    private static bool IsSelectable(bool bLocalApp, IModuleSlotObject mso, IModuleInstanceObject mio)
    {
      return ModuleH.IsCompatibleModuleInstance(bLocalApp, mso, mio);
    }//IsSelectable()
  }//class ModuleInstanceItem
  #endregion ModuleInstanceItem

}//namespace
