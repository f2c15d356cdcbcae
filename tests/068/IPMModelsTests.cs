/*
 * Checks the two tables the IPM shows: installed plug-ins and a profile's version constraints. The
 * test points the component manager's root folder at a new temporary folder and installs one
 * plug-in there. It then reads both models through their top-level nodes. The original root folder
 * is restored in finally, and the plug-in cache is cleared both before and after, so no cached
 * list crosses between the two folders.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.IPM;
using Tests.Programs;
using Xunit;

namespace Tests.P068
{
    /// <summary>The installed plug-ins and the constraints of a profile as the IPM's tables show them.</summary>
    public class IPMModelsTests
    {
        /// <summary>
        /// Top-level rows are the children of the model's sentinel node, in the model's order.
        /// </summary>
        static ITreeTableNode[] Roots(AbstractTreeTableModel model)
        {
            return Enumerable.Range(0, model.Sentinel.ChildCount).Select(model.Sentinel.GetChild).ToArray();
        }

        [Fact]
        public void TheModelsShowTheInstalledPlugInsAndTheConstraintsOfTheSelectedProfile()
        {
            ComponentManager manager = ComponentManager.Singleton;
            string folder = Path.Combine(Path.GetTempPath(), "ipm-" + Guid.NewGuid().ToString("N"));
            string old = manager.RootFolder;
            manager.RootFolder = folder;
            // Clearing the cache makes the manager read plug-ins from the new root folder instead
            // of the old one.
            manager.PlugInCache = null;
            try
            {
                var plugIn = new Guid("{1A2B3C4D-5E6F-4A0B-9C8D-7E6F5A4B3C2D}");
                PlugInInformation info = manager.InstallPlugIn(PlugInBuilder.Write(Path.Combine(folder, "build"), "Ipm.plugin.dll", plugIn, new Version(3, 1, 0, 0)));

                var installed = new InstalledPlugInsModel();
                PlugInNode node = (PlugInNode)Roots(installed).Single();
                Assert.Equal(plugIn, node.PlugInGuid);
                Assert.Equal("3.1.0.0", node.GetChild(0).GetValue(0));
                installed.Remove(info.Name);
                Assert.Empty(Roots(installed));
                // Removing by name empties the table, and Add puts the row back with the installed
                // version.
                Assert.Equal(info.Name.Version, installed.Add(info).Version);

                var profile = new Profile();
                var missing = new Guid("{11111111-2222-3333-4444-555555555555}");
                profile.SetVersionConstraint(plugIn, new NewestVersionConstraint());
                profile.SetVersionConstraint(missing, new ExactVersionConstraint(new Version(9, 9)));
                manager.ProfileList.SaveProfile("P", profile);
                var constraints = new ConstraintsModel { SelectedProfile = "P" };
                // The second argument of Add is not explained by the shown code. The missing
                // plug-in is not installed but still gets a row.
                constraints.Add(missing, true);

                ITreeTableNode row = Roots(constraints).Single(n => ((ConstraintNode)n).PlugInGuid == plugIn);
                Assert.Equal("newest", row.GetValue(1));
                // Column 1 shows the constraint and column 2 the installed version. The missing
                // plug-in has "9.9" and an empty column 2.
                Assert.Equal("3.1.0.0", row.GetValue(2));
                row = Roots(constraints).Single(n => ((ConstraintNode)n).PlugInGuid == missing);
                Assert.Equal("9.9", row.GetValue(1));
                Assert.Equal("", row.GetValue(2));
            }
            finally
            {
                manager.RootFolder = old;
                manager.PlugInCache = null;
                Directory.Delete(folder, true);
            }
        }
    }
}
