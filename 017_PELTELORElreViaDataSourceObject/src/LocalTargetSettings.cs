/*
 * Exposes four registered target settings, three in the dataserver section and one for the runtime
 * version, each fetched from the target settings provider by its "section\\name" path.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.DataSourceObject
{
   [TypeGuid("{D89347B1-F1E0-4CE4-A915-6839822164D1}")]
   internal class LocalTargetSettings : ITargetSettingsUser
   {
      /// <summary>
      /// Looks the setting up again on every access rather than caching it, so each caller gets
      /// whatever the provider currently returns.
      /// </summary>
      internal static IRegisteredTargetSetting DefaultStdPlcCommunicationType
      {
         get { return APEnvironment.TargetSettingsProvider.GetSetting("dataserver\\defaultstdplccommunicationtype"); }
      }

      internal static IRegisteredTargetSetting ProtocolSupport
      {
         get { return APEnvironment.TargetSettingsProvider.GetSetting("dataserver\\protocolsupport"); }
      }

      internal static IRegisteredTargetSetting SupportedByDevice
      {
         get { return APEnvironment.TargetSettingsProvider.GetSetting("dataserver\\supportedbydevice"); }
      }

      /// <summary>
      /// Read by Targetsettings to decide which rules apply to the supportedbydevice setting.
      /// </summary>
      internal static IRegisteredTargetSetting RuntimeVersion
      {
         get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_identification\\version"); }
      }
   }
}
