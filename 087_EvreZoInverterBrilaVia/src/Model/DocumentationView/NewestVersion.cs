/*
 * Builds a version pattern whose leading components are fixed and whose rest is a wildcard. Each
 * constructor chains to the one with one fewer argument, checks that its own component is not
 * negative and fills it in, so any field left at -1 ends the pattern. ToString writes the fixed
 * components up to the first -1 and then "*".
 */
namespace EvreZo.Inverter.BrilaVia.Model.DocumentationView
{
  using System;

  /// <summary>
  /// The newest version of a pattern ("*", "3.*", "3.5.*", "3.5.1.*"): -1 is any from that
  /// component on.
  /// </summary>
  internal class NewestVersion : AbstractVersion
  {
    public readonly int Major = -1;
    public readonly int Minor = -1;
    public readonly int Build = -1;

    public NewestVersion()
    {
    }

    public NewestVersion(int nMajor)
    {
      if (nMajor < 0) {
        throw new ArgumentOutOfRangeException("nMajor");
      }
      this.Major = nMajor;
    }

    public NewestVersion(int nMajor, int nMinor)
      : this(nMajor)
    {
      if (nMinor < 0) {
        throw new ArgumentOutOfRangeException("nMinor");
      }
      this.Minor = nMinor;
    }

    public NewestVersion(int nMajor, int nMinor, int nBuild)
      : this(nMajor, nMinor)
    {
      if (nBuild < 0) {
        throw new ArgumentOutOfRangeException("nBuild");
      }
      this.Build = nBuild;
    }

    public override string ToString()
    {
      if (this.Major < 0) {
        return "*";
      }
      if (this.Minor < 0) {
        return string.Format("{0}.*", this.Major);
      }
      if (this.Build < 0) {
        return string.Format("{0}.{1}.*", this.Major, this.Minor);
      }
      // Reached only when all three fields are set: NewestVersion(3, 5, 1) formats as "3.5.1.*",
      // while NewestVersion(3, 5) leaves Build at -1 and returns "3.5.*" a step earlier.
      return string.Format("{0}.{1}.{2}.*", this.Major, this.Minor, this.Build);
    }
  }
}
