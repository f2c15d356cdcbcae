/*
 * Tests the license command and the occurance registry service against the shared engine. Each
 * test gets its own temporary folder: the constructor initializes the engine and creates the
 * folder, and Dispose closes any project left open before deleting the folder. The command test
 * first checks the batch refusals with no frame. It then installs a Frame so the command opens its
 * LicenseForm, which an Application.Idle handler cancels from inside the modal loop. The registry
 * test saves a registry into a project, closes it, and reads it back both from the raw project
 * file and from the reopened project.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Key;
using License;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Host;
using Xunit;

namespace Tests.P073
{
    /// <summary>The license command and the occurance registry service of 046 and 073 as the host joins them.</summary>
    [Collection("Projects of the engine")]
    public class LicenseTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no dashes, so every test instance gets a folder
        /// of its own; Dispose deletes it recursively.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "073-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Holds whichever project a test has open; Dispose closes it before deleting the folder
        /// that holds its files.
        /// </summary>
        IProject _project;

        public LicenseTests()
        {
            // xUnit constructs the class anew for every test, so this call runs before each test.
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            if (_project != null)
                _project.Close();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Resolves the words "help license" through the batch lookup, which also hands back the
        /// leftover words that the tests pass to ExecuteBatch; IsType requires exactly
        /// LicenseCommand, not a subclass.
        /// </summary>
        static IStandardCommand Command(out string[] arguments)
        {
            IStandardCommand command = ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(new[] { "help", "license" }, out arguments);
            Assert.IsType<LicenseCommand>(command);
            return command;
        }

        [Fact]
        public void TheLicenseCommandStopsAtTheKeyCheck()
        {
            string[] arguments;
            IStandardCommand command = Command(out arguments);
            // With no frame the command refuses to run interactively. An extra word still yields
            // the argument-count error rather than the interactive one, so the count is checked
            // first.
            Assert.Throws<BatchInteractiveException>(() => command.ExecuteBatch(arguments));
            Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "x" }));
            var engine = (Engine)SystemInstances.Engine;
            // A frame lets the command show its dialog; the finally block below removes it again.
            engine.Frame = new Frame();
            try
            {
                // The dialog shows the licence read without a key, not valid; cancelled, the licence stays.
                LicenseKey before = SoftwareInformation.Instance.License;
                // Stays null unless the Idle handler saw an open form, so the IsValid check
                // further down throws if the dialog never appeared.
                LicenseKey shown = null;
                // Idle fires while the dialog's modal loop pumps messages, so the handler finds
                // the form open, records its key and cancels it. ToArray takes a snapshot so the
                // loop does not enumerate OpenForms while forms are closing.
                EventHandler cancel = (s, e) =>
                {
                    foreach (LicenseForm form in Application.OpenForms.OfType<LicenseForm>().ToArray())
                    {
                        shown = form.LicenseKey;
                        form.DialogResult = DialogResult.Cancel;
                    }
                };
                Application.Idle += cancel;
                try
                {
                    command.ExecuteBatch(arguments);
                }
                finally
                {
                    // The handler is detached even when the command throws, so later dialogs in
                    // other tests are not cancelled.
                    Application.Idle -= cancel;
                }
                Assert.False(shown.IsValid);
                // Same reference: cancelling leaves the installed license object untouched.
                Assert.Same(before, SoftwareInformation.Instance.License);
                // The flag is static state shared by all tests, so it is reset right after the
                // check; the next step relies on it starting false.
                Assert.True(LicenseInfo.AlreadyTryConfigLicense);
                LicenseInfo.AlreadyTryConfigLicense = false;

                // With a project open the license is not edited at all.
                _project = SystemInstances.Engine.Projects.CreateProject(_folder, "L.project", new Guid[0]);
                // With a project open the command returns without going near the license, which
                // the unchanged flag shows.
                command.ExecuteBatch(arguments);
                Assert.False(LicenseInfo.AlreadyTryConfigLicense);
            }
            finally
            {
                ((IDisposable)engine.Frame).Dispose();
                // The frame is disposed and cleared even on failure, so the engine never keeps a
                // disposed frame.
                engine.Frame = null;
            }
        }

        [Fact]
        public void TheOccuranceRegistryIsSavedWithTheProjectAndReadBack()
        {
            IOccuranceRegistryService service = Plugin.CreateOccuranceRegistryService();
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "R.project", new Guid[0]);
            // A fresh project holds no registry, so Load gives null.
            Assert.Null(service.Load(_project.Handle));
            IOccuranceRegistry registry = service.Create();
            registry.ProductName = "Tool";
            registry.ProductVersion = "3";
            registry.AddOccurance("first");
            registry.AddOccurance("second");
            // Save only stores the registry in the open project; the project's own Save must
            // follow for it to reach the file.
            service.Save(_project.Handle, registry);
            _project.Save();
            // The path is taken before Close, and _project is cleared so that Dispose does not
            // close the project twice.
            string path = _project.Path;
            _project.Close();
            _project = null;

            IOccuranceRegistry fromFile;
            // Reads through the stream overload straight from the saved file, with no project
            // open.
            using (FileStream file = File.OpenRead(path))
                fromFile = service.Load(file);
            // The reopened project is kept in _project so that Dispose closes it.
            _project = SystemInstances.Engine.Projects.OpenProject(path);
            IOccuranceRegistry fromProject = service.Load(_project.Handle);
            foreach (IOccuranceRegistry read in new[] { fromFile, fromProject })
            {
                Assert.Equal("Tool", read.ProductName);
                Assert.Equal("3", read.ProductVersion);
                // Comparing the serialized bytes also covers the two occurances, which the
                // interface checks above do not reach.
                Assert.Equal(Bytes(registry), Bytes(read));
            }
        }

        /// <summary>
        /// Casts to the concrete OccuranceRegistry to reach its stream Save, and throws
        /// InvalidCastException for any other implementation; ToArray returns every written byte
        /// whatever the stream position.
        /// </summary>
        static byte[] Bytes(IOccuranceRegistry registry)
        {
            var stream = new MemoryStream();
            ((OccuranceRegistry)registry).Save(stream);
            return stream.ToArray();
        }
    }
}
