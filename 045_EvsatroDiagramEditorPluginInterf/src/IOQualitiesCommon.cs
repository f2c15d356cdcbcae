/*
 * Names shared for the IOQualities variable list and its variables.
 */
namespace Evsatro.DiagramEditor.Plugin.Interface
{
  public static class IOQualitiesCommon
  {
    public const string GvlName = "IOQualities";
    /// <summary>
    /// Composite format string, so formatting it with 3 yields QUALITY_3.
    /// </summary>
    public const string QualityVariableName = "QUALITY_{0}";
    public const string QualityVarType = "LibDataTypes.QUALITY";
  }
}
