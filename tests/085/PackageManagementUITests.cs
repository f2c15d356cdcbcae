using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.PackageManagementUI;
using Xunit;

namespace Tests.P085
{
    public class PackageManagementUITests
    {
        [Fact]
        public void ThePackageManagerCommandRunsOnlyWithTheFrame()
        {
            SystemInstances.Engine.Initialize();
            string[] arguments;
            IStandardCommand command = ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(new[] { "installation", "packagemanager" }, out arguments);

            Assert.IsType<PackageManagerCommand>(command);
            Assert.Throws<BatchInteractiveException>(() => command.ExecuteBatch(arguments));
            Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "x" }));
        }

        [Fact]
        public void TheManagerListsTheInstalledPackagesAndTheServiceHasNothingToUninstall()
        {
            ComponentManager manager = ComponentManager.Singleton;
            Assert.NotEmpty(manager.Types);
            string folder = Path.Combine(Path.GetTempPath(), "pkgui-" + Guid.NewGuid().ToString("N"));
            string old = manager.RootFolder;
            manager.RootFolder = folder;
            try
            {
                Directory.CreateDirectory(Path.Combine(folder, "package"));
                File.WriteAllText(Path.Combine(folder, "package", "package.manifest"),
                    "<Package><General><Id>{6E0C3A55-3B0A-4C4E-9E37-0D1C8B7E2A10}</Id><Version>2.1.0.0</Version><Name>Listed package</Name></General>" +
                    "<Components><Component><General><Id>1</Id><Name>Nothing</Name></General><Items /></Component></Components></Package>");
                IPackageEngine engine = manager.GetSystemInstance<IPackageEngine>();
                IPackage package;
                using (Stream s = File.OpenRead(Path.Combine(folder, "package", "package.manifest")))
                    package = engine.LoadExtractedPackage(s, Path.Combine(folder, "package"));
                IPackageInstallationContext context = engine.CreateContext(package);
                context.SelectComplete();
                Assert.True(engine.Install(context));

                using (var control = new PackageManagerControl(InstallationMode.Setup))
                {
                    ITreeTableNode row = control.Model.Sentinel.GetChild(0);
                    Assert.Equal(1, control.Model.Sentinel.ChildCount);
                    Assert.Equal("Listed package", ((IconLabelTreeTableViewCellData)row.GetValue(0)).Label);
                    Assert.Equal("2.1.0.0", row.GetValue(1));
                }
                Assert.Equal(System.Windows.Forms.DialogResult.OK, new PackageUIService().ShowUninstallationWizard(null, new IPackageInstallationContext[0]));
            }
            finally
            {
                manager.RootFolder = old;
                Directory.Delete(folder, true);
            }
        }
    }
}
