/*
 * Holds process-wide product identity and the install folders derived from it. Setup stores the
 * identity, then reads the executable's file version and builds every path, so all properties stay
 * null until Setup runs.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace CodeBase
{
  public static class ProductDef
  {
    public static string ProductCode { get; private set; }
    public static Version ProductVersion { get; private set; }
    public static string ProductPathComponent { get; private set; }
    public static string ProfileName { get; private set; }
    public static string CompanyName { get; private set; }
    public static string ExecutablePath { get; private set; }
    public static string WorkingFolder { get; private set; }
    public static string CommonFolder { get; private set; }
    public static string RootFolder { get; private set; }
    public static string CommonApplicationFolder { get; private set; }

    public static void Setup(string productCode, string profileName, string companyName, string executablePath, string parallelInstall = null)
    {
      ProfileName = profileName;
      ProductCode = productCode;
      CompanyName = companyName;
      ExecutablePath = executablePath;
      UpdateProperties(parallelInstall);
    }

    private static void UpdateProperties(string parallelInstall = null)
    {
      FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(ExecutablePath);
      string programFilesFolder = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
      string commonApplicationFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

      parallelInstall = parallelInstall ?? string.Empty;
      // Throws if the executable has no file version or it is not a dotted version string.
      ProductVersion = Version.Parse(fileVersionInfo.FileVersion);
      ProductPathComponent = $"{ProductCode} {ProductVersion.Major}.{ProductVersion.Minor}{parallelInstall}";
      WorkingFolder = Path.GetDirectoryName(ExecutablePath);
      // The path component is nested twice under the company folder, as in ABC 3.5\ABC 3.5.
      RootFolder = Path.Combine(programFilesFolder, CompanyName, ProductPathComponent, ProductPathComponent);
      CommonFolder = Path.Combine(RootFolder, "Common");
      CommonApplicationFolder = Path.Combine(commonApplicationFolder, ProductPathComponent);
    }
  }
}
