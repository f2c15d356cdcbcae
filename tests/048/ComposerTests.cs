/*
 * Tests several parts of the composer. Generator data must survive a save and reopen. Module data
 * dictionaries must find keys case-insensitively after a round trip. A module instance must
 * enumerate its instance data. The read-modules batch command must be found and must refuse to run
 * without a frame. Each test calls Initialize on the shared engine itself.
 */
using System;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Objects;
using Tests.P089;
using Xunit;

namespace Tests.P048
{
    [Collection("Projects of the engine")]
    public class ComposerTests
    {
        /// <summary>
        /// Generator data is created from this component type GUID through the component manager.
        /// </summary>
        static readonly Guid GeneratorDataType = new Guid("{FE540A69-2B28-469c-8097-BDF846BD4B6C}");

        [Fact]
        public void TheGeneratorDataIsSavedAndReadBackWithItsHashesAndOptions()
        {
            SystemInstances.Engine.Initialize();
            var data = (IGeneratorData)ComponentManager.Singleton.CreateInstance(GeneratorDataType);
            Guid instance = Guid.NewGuid();
            // A hash and the option flag are both set before the object is added, so both must
            // survive the save.
            data.SetGeneratorHash(instance, new byte[] { 1, 2, 3 });
            data.IgnorePreviouslyUnknownModulesGenerators = true;

            using (var project = new TestProject())
            {
                IObjectManager objects = SystemInstances.ObjectMgr;
                Guid dataGuid = objects.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), data, "GeneratorData", -1);
                // Saving and reopening makes the reads below check what the project stored.
                project.SaveAndReopen();

                var read = (IGeneratorData)objects.GetObjectToRead(project.Handle, dataGuid).Object;
                Assert.True(read.IgnorePreviouslyUnknownModulesGenerators);
                Assert.Equal(new byte[] { 1, 2, 3 }, read.GetGeneratorHash(instance));
                // Removing the only hash reports true and leaves the hash set empty.
                Assert.True(read.RemoveGeneratorHash(instance) && read.IsGeneratorHashEmpty());
            }
        }

        [Fact]
        public void AModuleDataDictionaryReadBackFindsItsKeysInAnyCase()
        {
            var dict = (DataDict)DataElemFactory.Instance.CreateDict();
            dict.Set("Target", DataElemFactory.Instance.CreateItem(5));

            var read = Tests.P034.ApplicationObjectTests.SaveAndReadBack(dict);
            // Stored as "Target" but looked up as "target".
            Assert.Equal(5, ((IModuleDataItem)read.Get("target")).Value);
        }

        [Fact]
        public void TheInstanceDataOfAModuleInstanceIsEnumeratedForTheModuleUpdate()
        {
            SystemInstances.Engine.Initialize();
            var instance = new ModuleInstanceObject();
            // The result is discarded; the call is made only so that exactly one
            // PersistenceInstanceData is enumerated.
            instance.GetInstanceData(StandardExtension.SPrefix, PersistenceInstanceDataFactory.SDataId);
            Assert.IsType<PersistenceInstanceData>(Assert.Single(instance.EnumInstanceData()));
        }

        [Fact]
        public void AModuleCommandIsFoundByItsBatchWordsAndNeedsTheFrame()
        {
            SystemInstances.Engine.Initialize();
            string[] arguments;
            // The two batch words resolve to ReadModuleDeclarationsCommand and leave no arguments
            // over.
            IStandardCommand command = ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(new[] { "Composer", "ReadModules" }, out arguments);
            Assert.IsType<ReadModuleDeclarationsCommand>(command);
            Assert.Empty(arguments);
            // Any extra argument is refused before the command does anything.
            Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "x" }));
            Assert.Null(SystemInstances.Engine.Frame);
            // With no frame set, the command throws instead of running.
            Assert.Throws<BatchInteractiveException>(() => command.ExecuteBatch(arguments));
        }
    }
}
