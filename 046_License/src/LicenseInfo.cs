/*
 * Persists one boolean flag in a component-level option subkey. The subkey is created on first
 * access and cached, so later reads and writes reuse it.
 */
#define CODE_ANALYSIS
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace License {
  using System.Diagnostics.CodeAnalysis;
  public static class LicenseInfo {
    private static IOptionKey configLicenseKey;

    private static string tryConfigurateLicenseValueName = "TryConfigurateLicense";
    private static string licenseKeyGuid = "44a6f6bf-d0f9-45f2-b7f1-d72f40e80bbd";

    [SuppressMessage("Microsoft.Performance", "CA1822:AvoidUncalledPrivateCode", Justification = "Suggestion invalid and it is safe to suppress warning.")]
    public static bool AlreadyTryConfigLicense {
      // Yields false when the value is missing or not stored as a bool, so a new subkey reads as
      // false.
      get => ConfigLicenseKeyInternal.HasValue(tryConfigurateLicenseValueName, typeof(bool)) && (bool)ConfigLicenseKeyInternal[tryConfigurateLicenseValueName];

      set => ConfigLicenseKeyInternal[tryConfigurateLicenseValueName] = value;
    }

    /// <summary>
    /// Creates the subkey under the component root only while the cached field is null, then stores
    /// it there.
    /// </summary>
    private static IOptionKey ConfigLicenseKeyInternal => configLicenseKey ?? (configLicenseKey = SystemInstances.OptionStorage.GetRootKey(OptionRoot.Component).CreateSubKey(licenseKeyGuid));
  }
}
