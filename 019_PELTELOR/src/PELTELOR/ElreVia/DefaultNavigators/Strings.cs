using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DefaultNavigators
{
  /// <summary>
  /// Interface to plugin specific resource-file containing all strings.
  /// </summary>
  internal class Strings
  {
  }
}
