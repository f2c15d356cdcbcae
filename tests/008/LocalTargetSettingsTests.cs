using System;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;
using Xunit;

namespace Tests.P008
{
    public class LocalTargetSettingsTests
    {
        /// <summary>
        /// The target settings users of the code generators (008 ARM, 007 x86, 096 RISC front end):
        /// the host creates each by its type guid, and each setting it reads is one the provider has.
        /// </summary>
        [Theory]
        [InlineData("{616F164D-BCD9-424B-BE4C-C142D203B7C4}")]
        [InlineData("{A77C22A3-85F2-4903-A88B-E8F2C53D85DD}")]
        [InlineData("{BAF3E184-F425-4801-A859-428AF26F5463}")]
        public void EachSettingAGeneratorReadsIsRegistered(string stGuid)
        {
            Tests.P102.TargetSettingsProviderTests.Provider();
            object user = ComponentManager.Singleton.CreateInstance(new Guid(stGuid));
            Assert.IsAssignableFrom<ITargetSettingsUser>(user);
            PropertyInfo[] settings = user.GetType().GetProperties(BindingFlags.Static | BindingFlags.NonPublic)
                .Where(p => p.PropertyType == typeof(IRegisteredTargetSetting)).ToArray();
            Assert.NotEmpty(settings);
            foreach (PropertyInfo setting in settings)
                Assert.NotNull(((IRegisteredTargetSetting)setting.GetValue(null, null)).Path);
        }
    }
}
