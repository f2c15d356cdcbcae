/*
 * Provides a persisted object with an editable flag, an exception that carries a logger position,
 * input-assistant categories and items for browsing module instances and their I/O declarations as
 * a tree, and a link record for an I/O channel parameter. Each category starts from the project's
 * top-level module instances from GenH.GetToplevel, and looks up each instance's module with
 * ModuleRepository.Singleton.Find by its ModulePath. Child nodes are built from GenH.Submodules
 * each time GetItems is called. The selectability delegate given to a category is handed unchanged
 * to every item it creates, at every depth. IoChannelLink resolves its device guid once, in its
 * constructor.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Reporting;

using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.GVLObject;
using System.Drawing;
using PELTELOR.ElreVia.Core.Documents;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.TextDocument;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Composer
{
  #region AutoGenProperty

  /// <summary>
  /// Persisted object whose only own state is the Editable flag; the attributes carry its storage
  /// identity and version.
  /// </summary>
  [StorageVersionAttribute("3.5.0.0")]
  [Core.Components.TypeGuid("{464CA9FA-12AB-4a3d-8A6D-E610F055506B}")]
  public class AutoGenProperty : GenericObject2, IObjectProperty
  {
    /// <summary>
    /// The field has its own storage, duplication and serialization attributes, apart from the ones
    /// on the class.
    /// </summary>
    [DefaultDuplication(Core.Objects.DuplicationMethod.Unique)]
    [DefaultSerialization("ChildOrder")]
    [StorageVersion("3.5.1.0")]
    bool m_bEditable;

    public AutoGenProperty()
    {
      // Newly created objects start as not editable.
      m_bEditable = false;
    }

    public bool Editable
    {
      get
      {
        return m_bEditable;
      }
      set
      {
        m_bEditable = value;
      }
    }
  }

  #endregion AutoGenProperty

  /// <summary>
  /// Application exception that keeps an ILoggerPos, so a handler can report where a generation
  /// error occurred; Position returns whatever was passed in, including null.
  /// </summary>
  internal class GeneratorException : System.ApplicationException
  {
    private ILoggerPos m_pos;

    public GeneratorException(string stMsg, ILoggerPos pos)
      : base(stMsg)
    {
      m_pos = pos;
    }

    /// <summary>
    /// Overload that keeps the underlying cause as the inner exception.
    /// </summary>
    public GeneratorException(string stMsg, ILoggerPos pos, Exception innerException)
      : base(stMsg, innerException)
    {
      m_pos = pos;
    }

    public ILoggerPos Position
    {
      get
      {
        return m_pos;
      }
    }
  }

  #region ModuleInstanceInputAssistantCategory

  /// <summary>
  /// Category that lists module instances as a tree, with a fixed set of special items combined
  /// with one node per top-level instance.
  /// </summary>
  [Core.Components.TypeGuid("{173022B7-66F2-4e29-8324-890353EB85B6}")]
  class ModuleInstanceInputAssistantCategory : IInputAssistantCategory2
  {
    string m_stName;
    CategoryFlags m_flags;
    IEnumerable<IInputAssistantItem> m_spItems;
    /// <summary>
    /// Predicate given to every created item and its descendants, which decides if a module
    /// instance node can be picked.
    /// </summary>
    readonly Fun2<IModule, IModuleInstance, bool> m_isSelectable;

    public ModuleInstanceInputAssistantCategory(IEnumerable<IInputAssistantItem> specialItems,
      Fun2<IModule, IModuleInstance, bool> isSelectable)
    {
      // Both arguments are checked here, so a missing one fails at construction rather than later
      // in GetItems or Selectable.
      if (specialItems == null) { throw new ArgumentNullException("specialItems"); }
      if (isSelectable == null) { throw new ArgumentNullException("isSelectable"); }

      // The name comes from the string resources, and the flags start with
      // ICF_SKIPS_TYPE_CRITERION set.
      m_stName = Strings.InpAss_Cat_ModuleInstances;
      m_flags = CategoryFlags.ICF_SKIPS_TYPE_CRITERION;
      m_spItems = specialItems;
      m_isSelectable = isSelectable;
    }

    public string Name
    {
      get
      {
        return m_stName;
      }
      set
      {
        m_stName = value;
      }
    }

    public bool EnableStructuredView
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Ignores bStructuredView and gdObj; builds one item per top-level instance of project nProj.
    /// The module lookup may return null, and the item falls back to a default icon and a null Type
    /// in that case.
    /// </summary>
    public IInputAssistantItem[]
      GetItems(bool bStructuredView, int nProj, Guid gdObj)
    {
      List<IInputAssistantItem> a = new List<IInputAssistantItem>();
      foreach (IModuleInstance mi in GenH.GetToplevel(nProj))
      {
        IModule md = ModuleRepository.Singleton.Find(mi.ModulePath);
        ModuleInstanceInputAssistantItem it =
          new ModuleInstanceInputAssistantItem(md, mi, m_isSelectable);
        a.Add(it);
      }

      return Fun.ToArr(Fun.Join(m_spItems, a));
    }

    /// <summary>
    /// Returns false for any project and object, so this category is never reported as empty.
    /// </summary>
    public bool IsEmpty(int nProjectHandle, Guid objectGuid)
    {
      return false;
    }

    public bool Sorted
    {
      get { return true; }
    }

    /// <summary>
    /// Adds or clears only the given bits; e.g. with A set, SetFlag(B, true) gives A|B, and then
    /// SetFlag(A, false) leaves B.
    /// </summary>
    public void SetFlag(CategoryFlags cfFlag, bool bSetTrue)
    {
      if (bSetTrue)
      {
        m_flags |= cfFlag;
      }
      else
      {
        m_flags &= ~cfFlag;
      }
    }

    /// <summary>
    /// True only if every bit in cfFlag is set: asking for A|B while only A is set gives false, and
    /// asking for no bits gives true.
    /// </summary>
    public bool GetFlag(CategoryFlags cfFlag)
    {
      return (cfFlag & m_flags) == cfFlag;
    }

  }

  #endregion ModuleInstanceInputAssistantCategory

  #region ModuleInstanceInputAssistantItem

  /// <summary>
  /// Tree node for one module instance; its children are the instance's submodules, wrapped in the
  /// same type.
  /// </summary>
  public class ModuleInstanceInputAssistantItem : IInputAssistantItem3
  {
    IModule m_md;
    IModuleInstance m_mi;
    readonly Fun2<IModule, IModuleInstance, bool> m_isSelectable;

    public ModuleInstanceInputAssistantItem(IModule md, IModuleInstance mi,
      Fun2<IModule, IModuleInstance, bool> isSelectable)
    {
      // Only the instance is required; md may be null when the repository has no module for the
      // instance's path.
      if (mi == null) { throw new ArgumentNullException("mi"); }
      m_md = md;
      m_mi = mi;
      m_isSelectable = isSelectable;
    }

    public Icon Icon
    {
      get
      {
        // Uses the module's own small icon when the module is known, otherwise a generic module
        // icon.
        if (m_md != null)
        {
          return m_md.MetaData.SmallIcon;
        }
        else
        {
          return MiscHelpers.LoadIcon("Module.ico");
        }
      }
    }

    public string Name
    {
      get { return m_mi.InstanceName; }
    }

    public string QualifiedName
    {
      // Instance path rendered with "/" between its segments.
      get { return GenH.GetInstancePath(m_mi).ToString("/"); }
    }

    public string Type
    {
      get
      {
        // Always resolves against the primary project, not the project handle given to the
        // category's GetItems.
        int nProj = Common.PrimaryProject().Handle;
        if (m_md != null)
        {
          return GenH.GetQualifiedModulePath(nProj, m_md);
        }
        else
        {
          return null;
        }
      }
    }

    public string HtmlDocumentation
    {
      get { return null; }
    }

    public bool Selectable
    {
      // Selection is decided by the shared predicate on each read; the setter discards the value.
      get { return m_isSelectable(m_md, m_mi); }
      set
      {
      }
    }

    /// <summary>
    /// Child nodes are built anew on every call and carry the same predicate, so a change in the
    /// submodules shows up on the next expansion.
    /// </summary>
    public IInputAssistantItem[] GetItems()
    {
      List<IInputAssistantItem> a = new List<IInputAssistantItem>();
      foreach (IModuleInstance mi in GenH.Submodules(m_mi))
      {
        IModule md = ModuleRepository.Singleton.Find(mi.ModulePath);
        ModuleInstanceInputAssistantItem it =
          new ModuleInstanceInputAssistantItem(md, mi, m_isSelectable);
        a.Add(it);
      }

      return a.ToArray();
    }

    public string Comment
    {
      get { return ""; }
    }

    /// <summary>
    /// A null access path adds nothing. Otherwise the call is forwarded to each child that
    /// implements IInputAssistantItem2, and other children are skipped.
    /// </summary>
    public void AddIntelliSenseItems(string stAccessPath,
      Dictionary<string, IInputAssistantItem> items)
    {
      if (stAccessPath == null) { return; }
      foreach (IInputAssistantItem it in this.GetItems())
      {
        IInputAssistantItem2 it2 = it as IInputAssistantItem2;
        if (it2 != null)
        {
          it2.AddIntelliSenseItems(stAccessPath, items);
        }
      }
    }

    public string Origin
    {
      get { return null; }
    }
  }

  #endregion ModuleInstanceInputAssistantItem

  #region NextAncestorInputAssistantItem

  /// <summary>
  /// Fixed leaf entry with a resource name and the generic module icon; it is always selectable and
  /// has no children.
  /// </summary>
  public class NextAncestorInputAssistantItem : IInputAssistantItem3
  {
    public Icon Icon
    {
      get
      {
        return MiscHelpers.LoadIcon("Module.ico");
      }
    }

    public string Name
    {
      get { return Strings.SubEd_Visu_NextAnc; }
    }

    public string QualifiedName
    {
      get { return ""; }
    }

    public string Type
    {
      get { return null; }
    }

    public string HtmlDocumentation
    {
      get { return null; }
    }

    public bool Selectable
    {
      get { return true; }
      set { }
    }

    public IInputAssistantItem[] GetItems()
    {
      return new IInputAssistantItem[0];
    }

    public string Comment
    {
      get { return ""; }
    }

    /// <summary>
    /// GetItems returns an empty array, so this loop never runs and no items are added.
    /// </summary>
    public void AddIntelliSenseItems(string stAccessPath,
      Dictionary<string, IInputAssistantItem> items)
    {
      if (stAccessPath == null) { return; }
      foreach (IInputAssistantItem it in this.GetItems())
      {
        IInputAssistantItem2 it2 = it as IInputAssistantItem2;
        if (it2 != null)
        {
          it2.AddIntelliSenseItems(stAccessPath, items);
        }
      }
    }

    public string Origin
    {
      get { return null; }
    }

  }
  #endregion NextAncestorInputAssistantItem

  #region ModuleIoInputAssistantCategory

  /// <summary>
  /// Category that lists module instances together with their I/O declarations. Only the I/O leaves
  /// are tested by the selectability filter.
  /// </summary>
  [Core.Components.TypeGuid("{396BBF3C-D5F3-40c3-8F0D-697E991A0BCA}")]
  public class ModuleIoInputAssistantCategory : IInputAssistantCategory2
  {
    string m_stName;
    CategoryFlags m_flags;
    /// <summary>
    /// Not readonly: SetSelectableFilter can replace it. Items already built keep the delegate they
    /// were given.
    /// </summary>
    Fun1<ModuleIoInputAssistantItem, bool> m_isSelectable;

    public ModuleIoInputAssistantCategory
      (Fun1<ModuleIoInputAssistantItem, bool> isSelectable)
    {
      if (isSelectable == null) { throw new ArgumentNullException("isSelectable"); }

      m_stName = Strings.InpAss_Cat_ModuleIos;
      m_flags = CategoryFlags.ICF_SKIPS_TYPE_CRITERION;
      m_isSelectable = isSelectable;
    }

    /// <summary>
    /// The default filter accepts every I/O item.
    /// </summary>
    public ModuleIoInputAssistantCategory()
      : this(delegate(ModuleIoInputAssistantItem mit) { return true; })
    {
    }

    public void SetSelectableFilter(Fun1<ModuleIoInputAssistantItem, bool> isSelectable)
    {
      if (isSelectable == null) { throw new ArgumentNullException("isSelectable"); }
      m_isSelectable = isSelectable;
    }

    public string Name
    {
      get
      {
        return m_stName;
      }
      set
      {
        m_stName = value;
      }
    }

    public bool EnableStructuredView
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Unlike the instance category, no special items are added; the result holds only the
    /// top-level instance nodes.
    /// </summary>
    public IInputAssistantItem[]
      GetItems(bool bStructuredView, int nProj, Guid gdObj)
    {
      List<IInputAssistantItem> a = new List<IInputAssistantItem>();
      foreach (IModuleInstance mi in GenH.GetToplevel(nProj))
      {
        IModule md = ModuleRepository.Singleton.Find(mi.ModulePath);
        ModuleInstanceIoInputAssistantItem it =
          new ModuleInstanceIoInputAssistantItem(md, mi, m_isSelectable);
        a.Add(it);
      }

      return a.ToArray();
    }

    public bool IsEmpty(int nProjectHandle, Guid objectGuid)
    {
      return false;
    }

    public bool Sorted
    {
      get { return true; }
    }

    public void SetFlag(CategoryFlags cfFlag, bool bSetTrue)
    {
      if (bSetTrue)
      {
        m_flags |= cfFlag;
      }
      else
      {
        m_flags &= ~cfFlag;
      }
    }

    public bool GetFlag(CategoryFlags cfFlag)
    {
      return (cfFlag & m_flags) == cfFlag;
    }

  }

  #endregion ModuleIoInputAssistantCategory

  #region ModuleInstanceIoInputAssistantItem

  /// <summary>
  /// Instance node in the I/O tree. It is never selectable itself, and its children are I/O leaves
  /// followed by submodule nodes.
  /// </summary>
  public class ModuleInstanceIoInputAssistantItem : IInputAssistantItem3
  {
    IModule m_md;
    IModuleInstance m_mi;
    Fun1<ModuleIoInputAssistantItem, bool> m_isSelectable;

    public ModuleInstanceIoInputAssistantItem(IModule md,
      IModuleInstance mi, Fun1<ModuleIoInputAssistantItem, bool> isSelectable)
    {
      if (mi == null) { throw new ArgumentNullException("mi"); }
      if (isSelectable == null) { throw new ArgumentNullException("isSelectable"); }

      m_md = md;
      m_mi = mi;
      m_isSelectable = isSelectable;
    }

    public Icon Icon
    {
      get
      {
        if (m_md != null)
        {
          return m_md.MetaData.SmallIcon;
        }
        else
        {
          return MiscHelpers.LoadIcon("Module.ico");
        }
      }
    }

    public string Name
    {
      get { return m_mi.InstanceName; }
    }

    public string QualifiedName
    {
      get { return GenH.GetInstancePath(m_mi).ToString("/"); }
    }

    public string Type
    {
      get
      {
        return null;
      }
    }

    public string HtmlDocumentation
    {
      get { return null; }
    }

    public bool Selectable
    {
      get { return false; }
      set
      {
      }
    }

    /// <summary>
    /// For a known module, each I/O declaration is paired with the instance mapping whose DeclId
    /// matches the declaration Id under GenH.StrEqCI. The leaf accepts a null mapping. With no
    /// module, only the submodule nodes are returned.
    /// </summary>
    public IInputAssistantItem[] GetItems()
    {
      List<IInputAssistantItem> a = new List<IInputAssistantItem>();
      if (m_md != null)
      {
        foreach (IModuleIoDecl iod in m_md.Ios)
        {
          IIoMapping iom = Fun.Find<IIoMapping>(iom_ => GenH.StrEqCI(iod.Id, iom_.DeclId), m_mi.IoMapping);

          a.Add(new ModuleIoInputAssistantItem(m_mi, iod, iom, m_isSelectable));
        }
      }
      foreach (IModuleInstance mi in GenH.Submodules(m_mi))
      {
        IModule md = ModuleRepository.Singleton.Find(mi.ModulePath);
        ModuleInstanceIoInputAssistantItem it =
          new ModuleInstanceIoInputAssistantItem(md, mi, m_isSelectable);
        a.Add(it);
      }

      return a.ToArray();
    }

    public string Comment
    {
      get { return ""; }
    }

    public void AddIntelliSenseItems(string stAccessPath,
      Dictionary<string, IInputAssistantItem> items)
    {
      if (stAccessPath == null) { return; }
      foreach (IInputAssistantItem it in this.GetItems())
      {
        IInputAssistantItem2 it2 = it as IInputAssistantItem2;
        if (it2 != null)
        {
          it2.AddIntelliSenseItems(stAccessPath, items);
        }
      }
    }

    public string Origin
    {
      get { return null; }
    }
  }

  #endregion ModuleInstanceIoInputAssistantItem

  #region ModuleIoInputAssistantItem

  /// <summary>
  /// Leaf for one I/O declaration of one instance. It exposes the instance, the declaration and the
  /// possibly null mapping so the filter can inspect them.
  /// </summary>
  public class ModuleIoInputAssistantItem : IInputAssistantItem3
  {
    IModuleInstance m_mi;
    IModuleIoDecl m_iod;
    IIoMapping m_iom;
    Fun1<ModuleIoInputAssistantItem, bool> m_isSelectable;

    public ModuleIoInputAssistantItem(IModuleInstance mi, IModuleIoDecl iod, IIoMapping iom,
      Fun1<ModuleIoInputAssistantItem, bool> isSelectable)
    {
      if (mi == null) { throw new ArgumentNullException("mi"); }
      if (iod == null) { throw new ArgumentNullException("iod"); }
      if (isSelectable == null) { throw new ArgumentNullException("isSelectable"); }

      m_mi = mi;
      m_iod = iod;
      m_iom = iom;
      m_isSelectable = isSelectable;
    }

    public IModuleInstance Instance
    {
      get { return m_mi; }
    }

    public IModuleIoDecl IoDecl
    {
      get { return m_iod; }
    }

    public IIoMapping IoMapping
    {
      get { return m_iom; }
    }

    public Icon Icon
    {
      get
      {
        // Any direction other than Input gets the output icon.
        if (m_iod.Dir == EModuleIo.Input)
        {
          return MiscHelpers.LoadIcon("InputChannelSmall.ico");
        }
        else
        {
          return MiscHelpers.LoadIcon("OutputChannelSmall.ico");
        }
      }
    }

    public string Name
    {
      get { return m_iod.DisplayName; }
    }

    public string QualifiedName
    {
      // Instance path, then a colon, then the declaration Id; e.g. a path rendering as "Top/Sub"
      // and Id "En" give "Top/Sub:En".
      get { return GenH.GetInstancePath(m_mi).ToString("/") + ":" + m_iod.Id; }
    }

    public string Type
    {
      get { return m_iod.Type; }
    }

    public string HtmlDocumentation
    {
      // Builds a minimal HTML page on every read. The declaration's Description is appended
      // verbatim between the fixed header and footer lines.
      get {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("<meta http-equiv=\"content-type\" content=\"text/html; charset=UTF-8\">");
        sb.AppendLine("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">");
        sb.AppendLine("<html>");
        sb.AppendLine("<body>");
        sb.AppendLine("<font face='Tahoma, Arial' size='-1'>");
        sb.AppendLine(m_iod.Description);
        sb.AppendLine("</font>");
        sb.AppendLine("</body>");
        sb.AppendLine("</html>");
        return sb.ToString();
      }
    }

    public bool Selectable
    {
      // The item passes itself to the filter, so the decision can depend on its instance,
      // declaration and mapping.
      get { return m_isSelectable(this); }
      set
      {
      }
    }

    public IInputAssistantItem[] GetItems()
    {
      return new IInputAssistantItem[0];
    }

    public string Comment
    {
      get { return ""; }
    }

    /// <summary>
    /// Leaf with no children, so it adds nothing.
    /// </summary>
    public void AddIntelliSenseItems(string stAccessPath,
      Dictionary<string, IInputAssistantItem> items)
    {
    }

    public string Origin
    {
      get { return null; }
    }
  }

  #endregion ModuleIoInputAssistantItem

  /// <summary>
  /// Bundles a parameter locator, project handle, parameter and data element with the guid of the
  /// device the locator points to.
  /// </summary>
  internal class IoChannelLink
  {
    ParamLoc m_loc;
    int m_nProj;
    IParameter m_pm;
    IDataElement m_de;
    Guid m_gdDev;

    public IoChannelLink(ParamLoc loc, int nProj, IParameter pm, IDataElement de)
    {
      m_loc = loc;
      m_nProj = nProj;
      m_pm = pm;
      m_de = de;

      // The device is resolved once, here. Guid.Empty is treated as not found and throws, so every
      // constructed link has a non-empty DeviceGuid.
      m_gdDev = GetDeviceGuid(nProj, loc.DevicePath);
      if (m_gdDev == Guid.Empty) { throw new ArgumentException("IoChannelLink"); }
    }

    /// <summary>
    /// Static, so callers can resolve a device path without building a link.
    /// </summary>
    public static Guid GetDeviceGuid(int nProj, DPath devPath)
    {
      return OH.FindObjByPath<IDeviceObject>(nProj, devPath);
    }

    public ParamLoc Locator
    {
      get { return m_loc; }
    }

    public int ProjectHandle
    {
      get { return m_nProj; }
    }

    public Guid DeviceGuid
    {
      get { return m_gdDev; }
    }

    /// <summary>
    /// Passed through from the locator; null when the locator has no connector id.
    /// </summary>
    public int? ConnectorId
    {
      get { return m_loc.ConnectorId; }
    }

    public uint ParameterId
    {
      get { return m_loc.ParameterId; }
    }

    // from IParameter
    public IParameter Parameter
    {
      get { return m_pm; }
    }

    public DPath SubElemIdPath
    {
      get
      {
        return m_loc.SubElemPath;
      }
    }

    // from IDataElement
    public IDataElement DataElement
    {
      get { return m_de; }
    }
  }
}
