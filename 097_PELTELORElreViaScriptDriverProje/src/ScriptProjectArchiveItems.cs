/*
 * Wraps the project archive categories supplied by the environment in script-facing objects and
 * exposes them as a read-only list. Lookups work by GUID, by name, by index and through fixed
 * named properties. The category list is built once on first use, and the default list and both
 * dictionaries are derived from it, so every view shares the same wrapper instances.
 * CreateArchiveItems turns a chosen set of categories into archive items for a project handle.
 * Every member that would change the collection throws NotSupportedException.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
  public class ScriptProjectArchiveCategories : IScriptProjectArchiveCategories
  {
    #region private static

    /// <summary>
    /// The instance holds no state of its own, so every instance reads the same static lazy data.
    /// </summary>
    internal static readonly Lazy<ScriptProjectArchiveCategories> S_INSTANCE = new Lazy<ScriptProjectArchiveCategories>();
    /// <summary>
    /// Every other lazy field reads this list, so building any of them also builds this list first.
    /// </summary>
    private static readonly Lazy<List<IScriptProjectArchiveCategory>> _categories = new Lazy<List<IScriptProjectArchiveCategory>>(CreateCategories);
    private static readonly Lazy<List<IScriptProjectArchiveCategory>> _default = new Lazy<List<IScriptProjectArchiveCategory>>(CreateDefaultCategories);
    private static readonly Lazy<Dictionary<Guid, IScriptProjectArchiveCategory>> _byGuid = new Lazy<Dictionary<Guid, IScriptProjectArchiveCategory>>(CreateByGuidDictionary);
    private static readonly Lazy<Dictionary<string, IScriptProjectArchiveCategory>> _byName = new Lazy<Dictionary<string, IScriptProjectArchiveCategory>>(CreateByNameDictionary);

    private static List<IScriptProjectArchiveCategory> CreateCategories()
    {
      // Each raw category is wrapped together with the GUID taken from its type attribute. OfType
      // only changes the element type to the interface and drops nothing.
      return APEnvironment.CreateProjectArchiveCategories()
        .Select(pac => new ScriptProjectArchiveCategory(pac, TypeGuidAttribute.FromObject(pac).Guid))
        .OfType<IScriptProjectArchiveCategory>()
        .ToList();
    }

    private static List<IScriptProjectArchiveCategory> CreateDefaultCategories()
    {
      // Keeps the order of the full list, so the defaults come out in the same relative order.
      return _categories.Value.Where(x => x.selected_by_default).ToList();
    }

    private static Dictionary<Guid, IScriptProjectArchiveCategory> CreateByGuidDictionary()
    {
      // ToDictionary throws ArgumentException if two categories share a GUID. The error shows up
      // on the first GUID lookup, not at startup.
      return _categories.Value.ToDictionary(x => x.guid);
    }

    private static Dictionary<string, IScriptProjectArchiveCategory> CreateByNameDictionary()
    {
      // Keys use the default case-sensitive string comparer, so "Images" and "images" are
      // different keys. A duplicate name throws just as a duplicate GUID does.
      return _categories.Value.ToDictionary(x => x.name);
    }

    /// <summary>
    /// Parsing the GUID and looking it up wait until Value is first read. A category the
    /// environment does not provide raises KeyNotFoundException at that point rather than during
    /// type initialization.
    /// </summary>
    private class ByGuid : Lazy<IScriptProjectArchiveCategory>
    {
      internal ByGuid(string stGuid)
        : base(() => _byGuid.Value[new Guid(stGuid)])
      { }
    }

    /// <summary>
    /// CreateArchiveItems checks this array by reference, so only this exact instance means
    /// "nothing". Any other empty collection selects the defaults instead.
    /// </summary>
    private static readonly IScriptProjectArchiveCategory[] s_none = new IScriptProjectArchiveCategory[0];
    private static readonly ByGuid _compileInfo = new ByGuid("{B0B53F83-AF78-49aa-8133-0063F476BD7C}");
    private static readonly ByGuid _libraries = new ByGuid("{E179EBB1-79B1-40b1-8583-9F7105500317}");
    private static readonly ByGuid _devices = new ByGuid("{0C63867F-2B92-4c54-9F06-A94C6A675069}");
    private static readonly ByGuid _options = new ByGuid("{9A035D59-E636-4a81-AF5D-B193334740A9}");
    private static readonly ByGuid _fdt = new ByGuid("{1B515979-B1F3-4fd2-AECB-4A48C67DEA6F}");
    private static readonly ByGuid _images = new ByGuid("{E6139DF3-05EF-461d-9AD9-7CFDAC73F1B2}");
    private static readonly ByGuid _bootproject = new ByGuid("{BC06F52F-4558-4bab-8387-553A311C9CE9}");
    private static readonly ByGuid _libraryprofile = new ByGuid("{AC6D1E35-07F7-433f-83E9-CC687D41A74D}");
    private static readonly ByGuid _visualstyles = new ByGuid("{594BD7CF-AEC4-4635-8CAB-D5EA34891332}");
    private static readonly ByGuid _visuextensions = new ByGuid("{A232FB49-D4E0-4e3a-B21B-08A5526A6688}");
    private static readonly ByGuid _visualprofile = new ByGuid("{56038349-74C1-4c08-A43A-78A2533B3E5E}");

    #endregion

    internal static ScriptProjectArchiveCategories Instance { get { return S_INSTANCE.Value; } }

    internal static List<IScriptProjectArchiveCategory> Default { get { return _default.Value; } }

    /// <summary>
    /// This is an iterator, so nothing runs until it is enumerated. A null argument yields no
    /// items. Passing none also yields no items, while passing an empty list yields the items of
    /// the default categories.
    /// </summary>
    internal static IEnumerable<IProjectArchiveItem> CreateArchiveItems(int nProjectHandle, IEnumerable<IScriptProjectArchiveCategory> categories)
    {
      if (categories != null)
      {
        if (categories == s_none) yield break;
        if (!categories.Any()) categories = _default.Value;
        // The cast needs the concrete wrapper type, because only that type exposes RawCategory. An
        // element of another implementation throws InvalidCastException during enumeration.
        foreach (ScriptProjectArchiveCategory category in categories.Cast<ScriptProjectArchiveCategory>())
        {
          foreach (string id in category.RawCategory.GetArchiveItemIds(nProjectHandle))
          {
            // Creates one item for each id the raw category reports for this project handle.
            ProjectArchiveItem archiveItem = new ProjectArchiveItem(category.RawCategory, id);
            yield return archiveItem;
          }
        }
      }
    }

    #region IScriptProjectArchiveCategories

    public IScriptProjectArchiveCategory this[Guid guid] { get { return _byGuid.Value[guid]; } }
    public IScriptProjectArchiveCategory this[string name] { get { return _byName.Value[name]; } }

    public void Add(IScriptProjectArchiveCategory item)
    {
      throw new NotSupportedException("Read-Only Collection");
    }
    public void Clear()
    {
      throw new NotSupportedException("Read-Only Collection");
    }
    public bool Contains(IScriptProjectArchiveCategory item)
    {
      return IndexOf(item) >= 0;
    }
    public void CopyTo(IScriptProjectArchiveCategory[] array, int arrayIndex)
    {
      // Example: with Count 5, an array of length 8 and arrayIndex 4, the sum 4 + 5 = 9 exceeds 8,
      // so the method throws before writing anything.
      if (arrayIndex + this.Count > array.Length) throw new ArgumentException("arrayIndex");
      foreach (IScriptProjectArchiveCategory category in _categories.Value)
      {
        array[arrayIndex++] = category;
      }
    }
    public int Count { get { return _categories.Value.Count; } }
    public bool IsReadOnly { get { return true; } }
    public bool Remove(IScriptProjectArchiveCategory item)
    {
      throw new NotSupportedException("Read-Only Collection");
    }
    public IEnumerator<IScriptProjectArchiveCategory> GetEnumerator()
    {
      return _categories.Value.GetEnumerator();
    }
    IEnumerator IEnumerable.GetEnumerator() { return _categories.Value.GetEnumerator(); }
    public int IndexOf(IScriptProjectArchiveCategory item)
    {
      // Items of any other implementation become null and give -1, because the list never holds
      // null. The match is by reference, since the wrapper does not override Equals.
      return _categories.Value.IndexOf(item as ScriptProjectArchiveCategory);
    }
    public void Insert(int index, IScriptProjectArchiveCategory item)
    {
      throw new NotSupportedException("Read-Only Collection");
    }
    public void RemoveAt(int index)
    {
      throw new NotSupportedException("Read-Only Collection");
    }
    public IScriptProjectArchiveCategory this[int index]
    {
      get { return _categories.Value[index]; }
      set { throw new NotSupportedException("Read-Only Collection"); }
    }
    public IList<IScriptProjectArchiveCategory> @default { get { return _default.Value; } }
    public IList<IScriptProjectArchiveCategory> none { get { return s_none; } }
    /// <summary>
    /// Returns this collection itself. CreateArchiveItems treats it like any non-empty set and
    /// yields items for every category.
    /// </summary>
    public IList<IScriptProjectArchiveCategory> all { get { return this; } }
    /// <summary>
    /// Each named property resolves its category through a ByGuid field on first read. The property
    /// throws KeyNotFoundException when the environment has no category with that GUID.
    /// </summary>
    public IScriptProjectArchiveCategory compileinfo { get { return _compileInfo.Value; } }
    public IScriptProjectArchiveCategory libraries { get { return _libraries.Value; } }
    public IScriptProjectArchiveCategory devices { get { return _devices.Value; } }
    public IScriptProjectArchiveCategory options { get { return _options.Value; } }
    public IScriptProjectArchiveCategory fdt { get { return _fdt.Value; } }
    public IScriptProjectArchiveCategory images { get { return _images.Value; } }
    public IScriptProjectArchiveCategory bootproject { get { return _bootproject.Value; } }
    public IScriptProjectArchiveCategory libraryprofile { get { return _libraryprofile.Value; } }
    public IScriptProjectArchiveCategory visualstyles { get { return _visualstyles.Value; } }
    public IScriptProjectArchiveCategory visuextensions { get { return _visuextensions.Value; } }
    public IScriptProjectArchiveCategory visualprofile { get { return _visualprofile.Value; } }

    #endregion //IScriptProjectArchiveCategories

  }
  /// <summary>
  /// Pairs a raw category with its type GUID. The name, description and default flag are read from
  /// the raw category on every call.
  /// </summary>
  public class ScriptProjectArchiveCategory : IScriptProjectArchiveCategory
  {
    /// <summary>
    /// This field is internal so that CreateArchiveItems can ask the raw category for its item ids.
    /// </summary>
    internal readonly IProjectArchiveCategory RawCategory;
    private readonly Guid _guid;

    public ScriptProjectArchiveCategory(IProjectArchiveCategory rawCategory, Guid typeGuid)
    {
      this.RawCategory = rawCategory;
      this._guid = typeGuid;
    }

    #region IScriptProjectArchiveCategory

    public Guid guid { get { return this._guid; } }
    public string name { get { return this.RawCategory.Name; } }
    public string description { get { return this.RawCategory.Description; } }
    public bool selected_by_default { get { return this.RawCategory.SelectByDefault; } }

    #endregion //IScriptProjectArchiveCategory
  }

}
