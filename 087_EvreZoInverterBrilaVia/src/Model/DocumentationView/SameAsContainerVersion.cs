namespace EvreZo.Inverter.BrilaVia.Model.DocumentationView
{
  /// <summary>The version "=": the same version as the container.</summary>
  internal class SameAsContainerVersion : AbstractVersion
  {
    public override string ToString()
    {
      return "=";
    }
  }
}
