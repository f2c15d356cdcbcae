/*
 * Checks five batch commands and the modeless editor factory for global variable lists. Each
 * theory row looks up a command by its space-separated batch words through the engine's command
 * manager, then checks its type identifier and that no words are left over as arguments. It then
 * shows that nTooMany arguments raise BatchTooManyArgumentsException, while an empty argument
 * array on the disabled command returns without throwing. The fact asks the factory which object
 * types it accepts and checks that a newly created editor reports no online application.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.GVLEditor;
using PELTELOR.ElreVia.GVLObject;
using Tests.P034;
using Xunit;

namespace Tests.P050
{
    public class GVLEditorTests
    {
        [Theory]
        [InlineData("{E6FD1BFD-16E8-4b72-8674-CBF23A018243}", "Clear", 2)]
        [InlineData("{76FAD7FD-C8AB-417e-9A60-67FCA40BAEDA}", "var_persistent addallinstpaths", 1)]
        [InlineData("{88B99E55-2D0D-4385-8329-104DA9403895}", "Save acutal values", 1)]
        [InlineData("{9FBE59CA-5228-4342-9118-B73CBB065EA4}", "Restore values", 1)]
        [InlineData("{6CA69045-2E11-409D-B160-81EF1D7705F8}", "var_config addallinstpaths", 1)]
        public void TheCommandsRunByTheirBatchWordsAndRefuseSurplusArguments(string stTypeGuid, string stWords, int nTooMany)
        {
            IEngine engine = SystemInstances.Engine;
            // The engine is initialized before its command manager is queried, so every theory row
            // starts from an initialized engine.
            engine.Initialize();
            string[] arguments;
            // The phrase is split on single spaces, so "var_config addallinstpaths" becomes two
            // words; the arguments left over must be empty for every row, which shows that the
            // whole phrase names the command.
            IStandardCommand command = ((PELTELOR.ElreVia.Core.Host.CommandManager)engine.CommandManager).FindBatchCommand(stWords.Split(' '), out arguments);
            Assert.Equal(new Guid(stTypeGuid), TypeGuidAttribute.FromObject(command).Guid);
            Assert.Empty(arguments);
            // The array holds only nulls, so only its length matters here; the Clear row passes
            // two elements and every other row passes one.
            Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new string[nTooMany]));
            // Without a focused GVL editor there is nothing to work on: the command does nothing.
            Assert.False(command.Enabled);
            // The test fails if this call throws, so a disabled command must accept an empty
            // argument array.
            command.ExecuteBatch(new string[0]);
        }

        [Fact]
        public void TheEditorOpensOnGlobalAndPersistentVariableLists()
        {
            var factory = ApplicationObjectTests.Create<IModelessEditorViewFactory>("{6C4F2A81-3D95-4B0E-9A7C-52E1D8B46F09}");
            Assert.True(factory.AcceptsObjectType(typeof(GVLObject), null));
            Assert.True(factory.AcceptsObjectType(typeof(VarPersistentObject), null));
            Assert.False(factory.AcceptsObjectType(typeof(ApplicationObject), null));
            // The using block disposes the editor after the check; a newly created editor has
            // Guid.Empty as its online application.
            using (var editor = (GVLEditor)factory.Create())
                Assert.Equal(Guid.Empty, editor.OnlineState.OnlineApplication);
        }
    }
}
