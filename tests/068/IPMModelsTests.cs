using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.IPM;
using Xunit;

namespace Tests.P068
{
    /// <summary>The installed plug-ins and the constraints of a profile as the IPM's tables show them.</summary>
    public class IPMModelsTests
    {
        static ITreeTableNode[] Roots(AbstractTreeTableModel model)
        {
            return Enumerable.Range(0, model.Sentinel.ChildCount).Select(model.Sentinel.GetChild).ToArray();
        }

        [Fact]
        public void TheModelsShowTheInstalledPlugInsAndTheConstraintsOfTheSelectedProfile()
        {
            ComponentManager manager = ComponentManager.Singleton;
            string home = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            string folder = Path.Combine(Path.GetTempPath(), "ipm-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            manager.ProfilesFolder = Path.Combine(folder, "Profiles");
            try
            {
                PlugInInformation info = manager.PlugInCache.GetPlugInInformation(new PlugInName(
                    manager.PlugInCache.GetPlugIns().Single(g => manager.PlugInCache.GetPlugInInformation(new PlugInName(g, new Version(0, 0, 0, 0))).Title == "068_PELTELORElreViaIPM"),
                    new Version(0, 0, 0, 0)));

                var installed = new InstalledPlugInsModel();
                Assert.Equal(manager.PlugInCache.GetPlugIns().Length, installed.Sentinel.ChildCount);
                PlugInNode node = Roots(installed).OfType<PlugInNode>().Single(n => n.PlugInGuid == info.Name.Guid);
                Assert.Equal("0.0.0.0", node.GetChild(0).GetValue(0));
                installed.Remove(info.Name);
                Assert.DoesNotContain(Roots(installed), n => ((PlugInNode)n).PlugInGuid == info.Name.Guid);
                Assert.Equal(info.Name.Version, installed.Add(info).Version);

                var profile = new Profile();
                var missing = new Guid("{11111111-2222-3333-4444-555555555555}");
                profile.SetVersionConstraint(info.Name.Guid, new NewestVersionConstraint());
                manager.ProfileList.SaveProfile("P", profile);
                var constraints = new ConstraintsModel { SelectedProfile = "P" };
                constraints.Add(missing, true);
                profile.SetVersionConstraint(missing, new ExactVersionConstraint(new Version(9, 9)));
                manager.ProfileList.SaveProfile("P", profile);

                ITreeTableNode row = Roots(constraints).Single(n => ((ConstraintNode)n).PlugInGuid == info.Name.Guid);
                Assert.Equal("Newest", row.GetValue(1));
                Assert.Equal("0.0.0.0", row.GetValue(2));
                row = Roots(constraints).Single(n => ((ConstraintNode)n).PlugInGuid == missing);
                Assert.Equal("9.9", row.GetValue(1));
                Assert.Equal("", row.GetValue(2));
            }
            finally
            {
                manager.ProfilesFolder = null;
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
                Directory.Delete(folder, true);
            }
        }
    }
}
