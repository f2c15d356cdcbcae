/*
 * Exercises the system instances that the protocols plug-in registers: the object modification
 * guard, a target setting for module diagnostics, the compile event relay, the identifier buffer,
 * the IEC 104 device categories and the binding registries. Each test gets a fresh engine project
 * in its own temporary folder, created in the constructor and closed and deleted in Dispose.
 * System instances are shared across tests, so Dispose clears every protection rule, and the tests
 * undo their own event subscriptions and registered settings. Compile events are raised by
 * reflection on the language model manager instead of through a real compile.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CodeBase.CommonInterfaces;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using Protocols;
using Protocols.Categories;
using Protocols.PreventModification;
using Protocols.Verifiers;
using Tests.P078;
using Xunit;

namespace Tests.P093
{
    /// <summary>The protocols plug-in's system instances on projects of the engine.</summary>
    [Collection("Projects of the engine")]
    public class ProtocolsTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "093-" + Guid.NewGuid().ToString("N"));
        readonly IObjectManager _om = SystemInstances.ObjectMgr;
        IProject _project;

        public ProtocolsTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
        }

        public void Dispose()
        {
            // Protection rules live in the shared system instance, not in the project, so without
            // this reset a rule added in one test would still apply in the next.
            Instance<IPreventObjectModification>().ResetAllProtections();
            _project.Close();
            Directory.Delete(_folder, true);
        }

        static T Instance<T>()
        {
            return ComponentManager.Singleton.InstanceFactory.GetSystemInstance<T>();
        }

        Guid Add(string stName)
        {
            // Guid.Empty as the parent places the object at the top of the project.
            return _om.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), new TestObject(), stName, -1);
        }

        [Fact]
        public void ProtectedObjectsCannotBeChangedUnlessTheProtectionIsSuspended()
        {
            var prevent = Instance<IPreventObjectModification>();
            Guid guid = Add("Protected");
            // The predicate selects objects by name, so the rule stops applying once the object is
            // renamed.
            prevent.Add(typeof(TestObject), ModificationOption.Rename | ModificationOption.Remove, mos => mos.Name == "Protected");
            Assert.Equal(ModificationOption.Rename | ModificationOption.Remove, prevent.GetModificationOption(_project.Handle, guid));
            Assert.Throws<PreventObjectModificationException>(() => _om.RenameObject(_project.Handle, guid, "Other"));
            Assert.Throws<PreventObjectModificationException>(() => _om.RemoveObject(_project.Handle, guid));
            // Only renaming and removing are blocked, so fetching the object for modification
            // still succeeds.
            _om.GetObjectToModify(_project.Handle, guid);

            prevent.Suspend(guid);
            _om.RenameObject(_project.Handle, guid, "Other");
            prevent.Resume(guid);
            // Nothing after Resume, because the object is now named "Other" and the predicate no
            // longer matches; an unknown Guid also yields Nothing.
            Assert.Equal(ModificationOption.Nothing, prevent.GetModificationOption(_project.Handle, guid));
            Assert.Equal(ModificationOption.Nothing, prevent.GetModificationOption(_project.Handle, Guid.NewGuid()));
        }

        [Fact]
        public void AnObjectsProtectionPropertyIsSavedWithIt()
        {
            var prevent = Instance<IPreventObjectModification>();
            Guid guid = Add("Locked");
            IMetaObject mo = _om.GetObjectToModify(_project.Handle, guid);
            // Unlike a rule added with Add, this protection is a property of the object itself, so
            // it is saved with the project.
            mo.AddProperty(prevent.CreateModificationProperty(ModificationOption.Modify));
            _om.SetObject(mo, true);
            string stPath = _project.Path;
            Assert.True(_project.Save());
            _project.Close();

            _project = SystemInstances.Engine.Projects.OpenProject(stPath);
            Assert.Equal(ModificationOption.Modify, prevent.GetModificationOption(_project.Handle, guid));
            // After reopening, the stored Modify option blocks fetching the object for
            // modification until SuspendAll lifts every protection.
            Assert.Throws<PreventObjectModificationException>(() => _om.GetObjectToModify(_project.Handle, guid));
            prevent.SuspendAll();
            _om.GetObjectToModify(_project.Handle, guid);
            prevent.ResumeAll();
        }

        class Identification : IDeviceIdentification
        {
            public int Type { get { return 4096; } }
            /// <summary>
            /// Id follows Version, so version 1.0 gives "093 1.0" and 2.0 gives "093 2.0": two
            /// distinct devices.
            /// </summary>
            public string Id { get { return "093 " + Version; } }
            public string Version { get; set; }
        }

        [Fact]
        public void TheModuleDiagnosticsListIsInstalledUnlessTheDeviceSaysNo()
        {
            Assert.IsAssignableFrom<ITargetSettingsUser>(ComponentManager.Singleton.CreateInstance(new Guid("{61c141d7-e388-4f29-b404-6c7077822b68}")));
            const string stPath = "mastertool_configuration\\diagnostics\\install_gvl_module_diagnostics";
            var off = new Identification { Version = "1.0" };
            ((TargetSettings)SystemInstances.TargetSettingsMgr.Settings.GetTargetSettingsById(off)).SetValue(stPath, false);
            // The finally block removes the registered path again, so the shared target settings
            // manager does not carry it into other tests.
            try
            {
                Assert.False(LocalTargetSettings.ShouldInstallGvlModuleDiagnostics(off));
                Assert.True(LocalTargetSettings.ShouldInstallGvlModuleDiagnostics(new Identification { Version = "2.0" }));
            }
            finally
            {
                ((TargetSettingsManager)SystemInstances.TargetSettingsMgr).Registered.Remove(stPath);
            }
        }

        /// <summary>
        /// Minimal identifier info; only its identity matters, because the test checks that the
        /// buffer returns the same instance.
        /// </summary>
        class Info : IIdentifierInfo
        {
            public ISignature Signature { get { return null; } }
            public IType Type { get { return null; } }
            public IdentifierInfoFlags Flags { get { return default(IdentifierInfoFlags); } }
            public IVariable Variable { get { return null; } }
            public string Name { get { return "x"; } }
            public string Comment { get { return null; } }
            public IContainingSignature ContainingSignature { get { return null; } }
        }

        /// <summary>
        /// A field-like event keeps its delegate in a private field of the same name, so invoking
        /// that field raises the event with the manager as sender. The field is null while no
        /// handler is subscribed, and then nothing is raised.
        /// </summary>
        static void Raise(string stEvent, EventArgs e)
        {
            object lm = SystemInstances.LanguageModelMgr;
            var handler = (Delegate)lm.GetType().GetField(stEvent, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(lm);
            if (handler != null)
                handler.DynamicInvoke(lm, e);
        }

        [Fact]
        public void ACompileIsPassedOnAndIdentifiersAreBufferedOnlyWhileItRuns()
        {
            var events = Instance<IEventManager>();
            var buffer = Instance<IPerformanceBuffer>();
            int nBefore = 0;
            LocalCompileEventHandler count = (s, e) => nBefore++;
            events.OnBeforeCompile += count;
            try
            {
                var info = new Info();
                buffer.StoreIdentifierInfo("GVL.x", info);
                // Outside a compile the buffer ignores what is stored, so the lookup returns null.
                Assert.Null(buffer.GetStoredIdentifierInfo("GVL.x"));
                Raise("BeforeCompile", new BeforeCompileEventArgs { ApplicationGuid = Guid.NewGuid() });
                Assert.Equal(1, nBefore);
                Assert.True(events.IsCompilingOrLocating);
                buffer.StoreIdentifierInfo("GVL.x", info);
                Assert.Same(info, buffer.GetStoredIdentifierInfo("GVL.x"));
                Raise("AfterCompile", new CompileEventArgs());
                Assert.False(events.IsCompilingOrLocating);
                // AfterCompile ends the compile state and empties the buffer, so the entry stored
                // during the compile is gone.
                Assert.Null(buffer.GetStoredIdentifierInfo("GVL.x"));
            }
            finally
            {
                // Unsubscribing keeps this counter from being called when later tests raise
                // compile events on the shared event manager.
                events.OnBeforeCompile -= count;
            }
        }

        [Theory]
        [InlineData("{edfc86c0-c449-471d-9b69-1ef7a0b5b1f0}", 43400, null)]
        [InlineData("{a1bc4077-ecfd-4bc6-85fe-deed79efa901}", 43415, "{91748aef-e877-487d-b599-5461f1cc4f4c}")]
        public void TheDeviceCategoriesNestUnderTheIec104Category(string stGuid, int nCategory, string stParent)
        {
            var category = (IDeviceCategory)ComponentManager.Singleton.CreateInstance(new Guid(stGuid));
            Assert.Equal(nCategory, ((BaseCategory)category).Category);
            Assert.False(string.IsNullOrEmpty(((BaseCategory)category).Name));
            // A null parent in the inline data stands for a top-level category, which reports
            // Guid.Empty as its parent.
            Assert.Equal(stParent == null ? Guid.Empty : new Guid(stParent), ((BaseCategory)category).ParentDeviceCategory);
        }

        class MappedBinding
        {
        }

        [Fact]
        public void TheBindingRegistriesListEachTypeOnce()
        {
            var mapping = Instance<IStoreMappingDeviceBinding>();
            mapping.Add(typeof(MappedBinding));
            mapping.Add(typeof(MappedBinding));
            // Adding the same type twice must leave a single entry.
            Assert.Equal(1, mapping.GetTypes().Count(t => t == typeof(MappedBinding)));
            Assert.NotNull(Instance<IStoreListenDeviceBinding>());
            Assert.NotNull(Instance<IStoreOriginVariable>());
            Assert.NotNull(Instance<Protocols.DataLocation.IDataLocationUpdate>());
        }
    }
}
