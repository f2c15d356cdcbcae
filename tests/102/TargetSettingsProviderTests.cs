/*
 * Tests the target settings provider that the engine registers after Initialize. A value is
 * resolved in order of precedence: a forced override wins over a value set on the device, which
 * wins over the registered default. Asking for a different default returns a separate copy, and an
 * unknown path throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.TargetSettings;
using Xunit;

namespace Tests.P102
{
    public class TargetSettingsProviderTests
    {
        /// <summary>
        /// Initializes the engine before asking for the provider, so the host's provider is
        /// registered by the time it is requested.
        /// </summary>
        internal static ITargetSettingsProvider Provider()
        {
            SystemInstances.Engine.Initialize();
            return ComponentManager.Singleton.GetSystemInstance<ITargetSettingsProvider>();
        }

        [Fact]
        public void TheHostsProviderRegistersTheCatalogueAndADeviceValueOrAForcedOneWinsOverTheDefault()
        {
            ITargetSettingsProvider provider = Provider();
            Assert.IsType<TargetSettingsProvider>(provider);
            var manager = (TargetSettingsManager)SystemInstances.TargetSettingsMgr;
            // The manager must hold exactly this count of settings. The provider hands out the
            // very same registered objects, not copies.
            Assert.Equal(349, manager.Registered.Count);
            Assert.Same(manager.Registered["codegenerator\\backend-guid"], provider.GetSetting("codegenerator\\backend-guid"));

            IRegisteredTargetSetting memory = provider.GetSetting("runtime_features\\default_dynamic_memory_size");
            var device = new PELTELOR.ElreVia.Core.TargetSettings.TargetSettings();
            // A device with nothing set yields the registered default of -1.
            Assert.Equal(-1, memory.GetIntValue(device));
            device.SetValue(memory.Path, 4096);
            Assert.Equal(4096, memory.GetIntValue(device));

            var provider2 = (TargetSettingsProvider)provider;
            // While forced, the override of 8 wins over the device's 4096.
            provider2.ForceOverrideSetting(memory.Path, 8);
            try
            {
                Assert.Equal(8, memory.GetIntValue(device));
            }
            finally
            {
                // Unforcing in finally keeps the override from leaking into other tests. After it,
                // the device's 4096 applies again.
                provider2.UnforceOverrideSetting(memory.Path);
            }
            Assert.Equal(4096, memory.GetIntValue(device));
        }

        [Fact]
        public void AnotherDefaultGivesACopyAndAnUnknownPathIsNoSetting()
        {
            ITargetSettingsProvider provider = Provider();
            IRegisteredTargetSetting registered = provider.GetSetting("runtime_identification\\version");
            // Passing the default the setting already has returns the same registered object.
            Assert.Same(registered, provider.GetSetting("runtime_identification\\version", "1.0.0.0"));
            // A different default yields a copy that carries it, while the registered setting
            // keeps 1.0.0.0.
            IRegisteredTargetSetting copy = provider.GetSetting("runtime_identification\\version", "3.5.16.0");
            Assert.Equal("3.5.16.0", copy.GetStringValue(null));
            Assert.Equal("1.0.0.0", registered.GetStringValue(null));
            Assert.Throws<KeyNotFoundException>(() => provider.GetSetting("no\\such-setting"));
            ((TargetSettingsProvider)provider).ForceOverrideSetting("no\\such-setting", 1);
        }
    }
}
