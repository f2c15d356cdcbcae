/*
 * Holds a version number of two to four parts, marking absent build and revision parts with -1,
 * and converts it to text or to System.Version. Each longer constructor chains to the shorter one,
 * so earlier parts are checked first, and any negative part throws ArgumentOutOfRangeException.
 */
namespace EvreZo.Inverter.BrilaVia.Model.DocumentationView
{
  using System;
  using Version = System.Version;

  /// <summary>Small wrapping class for version numbers.</summary>
  internal class ExactVersion : AbstractVersion
  {
    public readonly int Build;

    public readonly int Major;

    public readonly int Minor;

    public readonly int Revision;

    public ExactVersion(int nMajor, int nMinor)
    {
      if (nMajor < 0) {
        throw new ArgumentOutOfRangeException("nMajor");
      }

      if (nMinor < 0) {
        throw new ArgumentOutOfRangeException("nMinor");
      }

      this.Major = nMajor;
      this.Minor = nMinor;
      this.Build = -1;
      this.Revision = -1;
    }

    public ExactVersion(int nMajor, int nMinor, int nBuild)
      : this(nMajor, nMinor)
    {
      if (nBuild < 0) {
        throw new ArgumentOutOfRangeException("nBuild");
      }

      this.Build = nBuild;
    }

    public ExactVersion(int nMajor, int nMinor, int nBuild, int nRevision)
      : this(nMajor, nMinor, nBuild)
    {
      if (nRevision < 0) {
        throw new ArgumentOutOfRangeException("nRevision");
      }

      this.Revision = nRevision;
    }

    /// <summary>
    /// Missing parts are left out: (1, 2) gives '1.2' and (1, 2, 3) gives '1.2.3'.
    /// </summary>
    public override string ToString()
    {
      string stResult = string.Format("{0}.{1}", this.Major, this.Minor);

      if (this.Build >= 0) {
        stResult += string.Format(".{0}", this.Build);

        if (this.Revision >= 0) {
          stResult += string.Format(".{0}", this.Revision);
        }
      }

      return stResult;
    }

    public Version ToVersion()
    {
      // Chooses the System.Version constructor that matches how many parts are set, so the -1
      // markers never reach it.
      if (this.Revision >= 0) {
        return new Version(this.Major, this.Minor, this.Build, this.Revision);
      }
      else if (this.Build < 0) {
        return new Version(this.Major, this.Minor);
      }
      else {
        return new Version(this.Major, this.Minor, this.Build);
      }
    }
  }
}
