/*
 * Tests for the package management user interface: the batch command that opens the package
 * manager, the package list control with an uninstallation wizard given no packages, and the
 * installation wizard driven through its Next buttons. The two tests that install packages point
 * the component manager's root folder at a temporary folder, so they install into an empty package
 * database, and restore it in finally. Descendants gathers all controls of a dialog so that its
 * buttons can be found by their text.
 */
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
            // The engine is initialised first, so that its command manager knows the batch
            // commands.
            SystemInstances.Engine.Initialize();
            string[] arguments;
            // The words are matched to a batch command, and the words left over come back as its
            // arguments.
            IStandardCommand command = ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(new[] { "installation", "packagemanager" }, out arguments);

            Assert.IsType<PackageManagerCommand>(command);
            // With its own arguments the command needs interaction and refuses to run in batch
            // mode.
            Assert.Throws<BatchInteractiveException>(() => command.ExecuteBatch(arguments));
            // One argument more than the command takes gives a separate exception.
            Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "x" }));
        }

        [Fact]
        public void TheManagerListsTheInstalledPackagesAndTheServiceHasNothingToUninstall()
        {
            ComponentManager manager = ComponentManager.Singleton;
            // The component manager must already know its types before its root folder is moved.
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
                    // The rows hang below the model's sentinel node; the check that follows shows
                    // there is exactly one.
                    ITreeTableNode row = control.Model.Sentinel.GetChild(0);
                    Assert.Equal(1, control.Model.Sentinel.ChildCount);
                    Assert.Equal("Listed package", ((IconLabelTreeTableViewCellData)row.GetValue(0)).Label);
                    // Column 0 holds an icon-and-label cell with the name, column 1 the version as
                    // text.
                    Assert.Equal("2.1.0.0", row.GetValue(1));
                }
                // With no installation contexts there is nothing to uninstall, and the wizard
                // returns OK.
                Assert.Equal(System.Windows.Forms.DialogResult.OK, new PackageUIService().ShowUninstallationWizard(null, new IPackageInstallationContext[0]));
            }
            finally
            {
                manager.RootFolder = old;
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TheInstallationWizardInstallsAPackageByItsNextButtons()
        {
            ComponentManager manager = ComponentManager.Singleton;
            string folder = Path.Combine(Path.GetTempPath(), "pkgwiz-" + Guid.NewGuid().ToString("N"));
            string old = manager.RootFolder;
            manager.RootFolder = folder;
            try
            {
                Directory.CreateDirectory(Path.Combine(folder, "package", "data"));
                File.WriteAllText(Path.Combine(folder, "package", "data", "readme.txt"), "hello");
                File.WriteAllText(Path.Combine(folder, "package", "package.manifest"),
                    "<Package><General><Id>{7E0C3A55-3B0A-4C4E-9E37-0D1C8B7E2A10}</Id><Version>1.0.0.0</Version><Name>Wizard package</Name></General>" +
                    "<Components><Component><General><Id>1</Id><Name>Files</Name></General><Items><File><TargetFolder>" +
                    Path.Combine(folder, "target") + "</TargetFolder><Path>data/readme.txt</Path></File></Items></Component></Components></Package>");
                IPackageEngine engine = manager.GetSystemInstance<IPackageEngine>();
                IPackage package;
                using (Stream s = File.OpenRead(Path.Combine(folder, "package", "package.manifest")))
                    package = engine.LoadExtractedPackage(s, Path.Combine(folder, "package"));
                using (var dialog = new InstallationWizardDialog())
                {
                    // The wizard gets a fresh context of the loaded package; nothing is selected
                    // beforehand.
                    dialog.Initialize(engine.CreateContext(package), null);
                    dialog.Show();
                    var buttons = Descendants(dialog).OfType<System.Windows.Forms.Button>().ToList();
                    // The buttons are found by their text, so each Single fails if the labels
                    // change.
                    System.Windows.Forms.Button next = buttons.Single(b => b.Text == "Next >"), finish = buttons.Single(b => b.Text == "Finish");
                    // Clicks Next while it is enabled and lets the message loop run, until Finish
                    // is enabled or 50 rounds of about 50 ms, roughly 2.5 seconds, have passed.
                    for (int i = 0; i < 50 && !finish.Enabled; i++)
                    {
                        if (next.Enabled)
                            next.PerformClick();
                        System.Windows.Forms.Application.DoEvents();
                        System.Threading.Thread.Sleep(50);
                    }
                    Assert.True(finish.Enabled);
                }
                // The file is in place after the wizard, so stepping through the pages performed
                // the installation.
                Assert.Equal("hello", File.ReadAllText(Path.Combine(folder, "target", "data", "readme.txt")));
            }
            finally
            {
                manager.RootFolder = old;
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Returns every control below the given one depth first, each before its children; the
        /// given control itself is not included.
        /// </summary>
        static System.Collections.Generic.IEnumerable<System.Windows.Forms.Control> Descendants(System.Windows.Forms.Control control)
        {
            return control.Controls.Cast<System.Windows.Forms.Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }
    }
}
