/*
 * Checks what the CFC part registers with the host when no editor is open: its batch commands, its
 * attribute provider, its options page with the stored line colors, grid routing with no chart
 * object, and two components made by type guid. The constructor brings up the engine before each
 * test. Components come from the component manager by guid or from the engine's command manager by
 * their batch words. Tests that change global options read the current value first and write it
 * back at the end, so later tests see the original settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.CFCEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;
using Xunit;

namespace Tests.P006
{
    /// <summary>The part's commands, options page and services as the host creates them.</summary>
    public class CFCEditorPartTests
    {
        public CFCEditorPartTests()
        {
            SystemInstances.Engine.Initialize();
        }

        [Theory]
        [InlineData("cfc moveup"), InlineData("cfc movedown"), InlineData("cfc sendtofront"), InlineData("cfc sendtoback")]
        [InlineData("cfc order dataflow"), InlineData("cfc order topology"), InlineData("cfc resetpins"), InlineData("cfc removeunusedpins")]
        [InlineData("cfc editparameters"), InlineData("cfc setreset set"), InlineData("cfc setreset reset"), InlineData("cfc setreset ref")]
        public void CommandsDoNothingWithoutAFocusedEditorAndTakeNoArguments(string stWords)
        {
            string[] arguments;
            // The words are split on spaces. The arguments left over by the lookup are not used
            // here; the test passes its own arguments.
            IStandardCommand command = ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(stWords.Split(' '), out arguments);
            // Matching the whole word list shows the lookup found the command with exactly these
            // words, and did not stop at a shorter command that would take the remaining words as
            // arguments.
            Assert.Equal(stWords.Split(' '), command.BatchCommand);
            Assert.Equal(CFCCommandCategory.TypeGuid, command.Category);
            Assert.False(command.Enabled);
            // With no editor focused, a disabled command can still be executed with no arguments,
            // and it must not throw.
            command.ExecuteBatch(new string[0]);
            // A single extra argument is enough to make the command reject the call.
            Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "x" }));
            // Toggle commands, such as the set/reset variants, must also show as unchecked when no
            // editor is focused.
            if (command is IToggleCommand)
                Assert.False(((IToggleCommand)command).Checked);
        }

        [Fact]
        public void TheAttributeProviderOffersTheParameterAndPinOrderAttributes()
        {
            var provider = (IAttributeProvider)ComponentManager.Singleton.CreateInstance(new Guid("{68EF1932-F622-4FFD-B910-C933459E3B76}"));
            // A sequence comparison checks both count and order, so an extra attribute or a
            // reordered list fails the test.
            Assert.Equal(new[] { "parameterCategory", "parameterUnit", "parameterMinValue", "parameterMaxValue", "pin_presentation_order_inputs", "pin_presentation_order_outputs" },
                provider.ProvidedAttributes.Select(a => a.Name));
        }

        [Fact]
        public void TheOptionsPageShowsAndSavesTheEditorOptions()
        {
            var editor = (IOptionEditor)ComponentManager.Singleton.CreateInstance(new Guid("{81F76C90-BDAD-4f44-A345-2C4EB9A3AA68}"));
            Assert.Equal(OptionRoot.CFC, editor.OptionRoot);
            Assert.NotNull(editor.SmallIcon);
            // The shared option is read first so the test can compare against it and restore it
            // afterwards.
            bool bDisplayGrid = OptionsHelper.DisplayGrid;
            using (var form = new Form())
            {
                Control control = editor.CreateControl();
                form.Controls.Add(control);
                form.Show();
                // The search covers nested children. Single requires that exactly one CheckBox has
                // this name.
                CheckBox grid = control.Controls.Find("_displayGridPointsCheckBox", true).OfType<CheckBox>().Single();
                Assert.Equal(bDisplayGrid, grid.Checked);
                grid.Checked = !bDisplayGrid;
                string stMessage = null;
                Control failed = null;
                // The message and failed-control refs are only there for a failed save; the test
                // requires the save to succeed.
                Assert.True(editor.Save(control, ref stMessage, ref failed));
            }
            // The form is already disposed here, so the flipped value must have reached the global
            // option through Save.
            Assert.Equal(!bDisplayGrid, OptionsHelper.DisplayGrid);
            // The option is global, so it is restored for the tests that run later.
            OptionsHelper.DisplayGrid = bDisplayGrid;
        }

        [Fact]
        public void LineColorsAreStoredWithTheUserOptionsAndReadBack()
        {
            var storage = (IOptionStorage3)SystemInstances.OptionStorage;
            var colors = OptionsHelper.LineColors;
            string file = Path.GetTempFileName();
            try
            {
                // One entry is enough to show the shape of the stored data.
                OptionsHelper.LineColors = new PELTELOR.ElreVia.Utilities.LDictionary<TypeClass, Color> { { TypeClass.Bool, Color.Blue } };
                using (Stream stream = File.Create(file))
                    storage.Save(OptionRoot.User, stream);
                // A new storage instance has none of the first instance's in-memory values. The
                // value checked below can therefore only come from the file.
                var next = (IOptionStorage3)ComponentManager.Singleton.CreateInstance(new Guid("{E34814C3-777F-43da-9828-BD1014776EB8}"));
                using (Stream stream = File.OpenRead(file))
                    next.Load(OptionRoot.User, stream);
                // The colors are stored under a guid-named subkey as an ArrayList. Each list entry
                // is a LineColorStorage object, not a dictionary pair.
                var read = (ArrayList)next.GetRootKey(OptionRoot.User).OpenSubKey("{43AE06BC-C226-4d9e-B428-430794D7E20E}")["LineColors"];
                var stored = Assert.IsType<LineColorStorage>(read.Cast<object>().Single());
                Assert.Equal(TypeClass.Bool, stored.Type);
                // Colors are compared by ARGB because System.Drawing.Color equality also compares
                // whether the color is named.
                Assert.Equal(Color.Blue.ToArgb(), stored.Color.ToArgb());
            }
            finally
            {
                OptionsHelper.LineColors = colors;
                File.Delete(file);
            }
        }

        [Fact]
        public void AConnectionIsRoutedOnTheGridWithoutARoutingImplementationObject()
        {
            var table = new RoutingTable();
            table.AddConnection(new Point(2, 2), new Point(2, 2), new Point(8, 2), new Point(8, 2), 7);
            // Every argument is null except an empty id set.
            Assert.True(table.RouteAllConnections(null, null, null, null, null, new PELTELOR.ElreVia.Utilities.LHashSet<long>()));
            // Cell (5,2) lies on row 2 between x=2 and x=8, so a straight route from (2,2) to
            // (8,2) passes through it and reports id 7.
            Assert.Equal(new[] { 7L }, table.GetConnectionIds(5, 2));
        }

        [Fact]
        public void TheHostCreatesTheParameterPresenterAndTheCompareView()
        {
            Assert.IsType<CFCParameterPresenter>(ComponentManager.Singleton.CreateInstance(new Guid("{7330521E-1259-4244-88C1-8A153730A689}")));
            // The viewer is a Control, so using disposes it after the check.
            using (var viewer = (Control)ComponentManager.Singleton.CreateInstance(new Guid("{39F913BE-55A2-4F63-A678-37EBFE9439D7}")))
                Assert.IsAssignableFrom<ICFCEmbeddedDiffViewer>(viewer);
        }
    }
}
