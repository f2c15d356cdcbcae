using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
  /// <summary>
  /// Exportable option for export/import personal option "Repositories path".
  /// </summary>
  [TypeGuid("{44008649-A660-42DE-83B3-39A0F715F165}")]
  public class LibraryRepositoryExportableOption : IExportableOption
  {
    /// <summary>
    /// Must match OptionsHelper.SUB_KEY under the user root so that export and import cover the
    /// repositories and the unmanaged library mapping that OptionsHelper keeps there.
    /// </summary>
    private static readonly string[] PATH = new string[] { OptionsHelper.SUB_KEY };
    #region IExportableOption implementation

    /// <summary>
    /// Return the human readable name of option
    /// </summary>
    public string Name
    {
      get
      {
        return Strings.ExportableOption_Name;
      }
    }

    /// <summary>
    /// Implementation of Path property
    /// </summary>
    public IEnumerable<string> Path
    {
      get
      {
        return PATH;
      }
    }

    /// <summary>
    /// Implementation of Root property
    /// </summary>
    public OptionRoot Root
    {
      get
      {
        return OptionRoot.User;
      }
    }

    #endregion
  }
}
