/*
 * Checks the input actions of visual elements, their factories, frame information, tab-order
 * duplication, the execute-command editor and a numpad helper, each as the host creates it. Create
 * initializes the engine and has the component manager build a type from the GUID on its TypeGuid
 * attribute. SaveAndReadBack writes an object with one archive component and loads it with
 * another, as a project save and reopen would. Most tests build an object, change or run it, and
 * compare what comes back. The collection attribute groups these tests with the others that use
 * the engine's projects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.Input;
using Xunit;

namespace Tests.P114
{
    /// <summary>Visual elements, their input actions and frame information, as the host creates them.</summary>
    [Collection("Projects of the engine")]
    public class VisualElemTests
    {
        /// <summary>
        /// Initializes the engine first, so a test needs no setup of its own, then asks the
        /// component manager for an instance by the GUID that the type's TypeGuid attribute gives.
        /// </summary>
        static object Create(Type type)
        {
            SystemInstances.Engine.Initialize();
            return ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(type).Guid);
        }

        /// <summary>Writes the object with the XML archive and reads it back, as a project save does.</summary>
        static T SaveAndReadBack<T>(T obj) where T : class
        {
            var stream = new MemoryStream();
            var writer = (IArchiveWriter)ComponentManager.Singleton.CreateInstance(new Guid("{09f6e846-4a4c-42b7-a18a-fc6b591081d8}"));
            writer.Initialize(stream, Encoding.Unicode);
            writer.Save((IArchivable)obj);
            var reader = (IArchiveReader)ComponentManager.Singleton.CreateInstance(new Guid("{fc219efa-ad09-425e-9f61-dd7d291245d0}"));
            // The reader gets a new stream over the writer's buffer, so reading starts at position
            // zero instead of where the writer stopped.
            reader.Initialize(new MemoryStream(stream.GetBuffer()));
            // IsAssignableFrom checks the loaded object's type and also returns it typed as T for
            // the caller's own asserts.
            return Assert.IsAssignableFrom<T>(reader.Load());
        }

        /// <summary>
        /// For each factory, both the fresh action and the one read back from the archive must have
        /// exactly the type the factory reports; IsType rejects subtypes.
        /// </summary>
        [Theory]
        [InlineData(typeof(ChangeLanguageInputActionFactory))]
        [InlineData(typeof(ChangeVisuInputActionFactory))]
        [InlineData(typeof(ExecuteCommandInputActionFactory))]
        [InlineData(typeof(FrameSelectionChangeInputActionFactory))]
        [InlineData(typeof(InputBoxInputActionFactory))]
        [InlineData(typeof(InputCloseDialogActionFactory))]
        [InlineData(typeof(InputOpenDialogActionFactory))]
        [InlineData(typeof(FileTransferInputActionFactory))]
        [InlineData(typeof(VisuUserMgmtInputActionFactory))]
        public void AnInputActionFactoryCreatesItsActionWhichIsSavedAndReadBack(Type factoryType)
        {
            var factory = (IInputActionFactory2)Create(factoryType);
            IInputAction action = factory.CreateInputAction();
            Assert.IsType(factory.GetActionType(), action);
            Assert.IsType(factory.GetActionType(), SaveAndReadBack<object>(action));
        }

        [Fact]
        public void ConfiguredInputActionsKeepTheirSettingsThroughSaving()
        {
            var language = (ChangeLanguageInputAction)((IInputActionFactory)Create(typeof(ChangeLanguageInputActionFactory))).CreateInputAction();
            language.Language = "de";
            Assert.Equal("de", SaveAndReadBack(language).Language);

            // After the round trip only the explicit variable, the maximum, the password flag and
            // the text-output flag are checked; the other constructor arguments are not asserted.
            var box = new InputBoxInputAction(false, "PLC_PRG.rValue", "Numpad", "0", "100", "Value", true);
            InputBoxInputAction readBox = SaveAndReadBack(box);
            Assert.Equal("PLC_PRG.rValue", readBox.ExplicitVariable);
            Assert.Equal("100", readBox.Max);
            Assert.True(readBox.PasswordField);
            Assert.False(readBox.UseTextOutputVariable);
        }

        [Fact]
        public void OnlyOneFileTransferFitsAnInputEvent()
        {
            // The factory accepts an event that already holds an input box action but rejects one
            // that already holds a file transfer action it made itself.
            var factory = (IInputActionFactory3)Create(typeof(FileTransferInputActionFactory));
            Assert.True(factory.IsCompatibleWith(new IInputAction[] { new InputBoxInputAction() }));
            Assert.False(factory.IsCompatibleWith(new IInputAction[] { factory.CreateInputAction() }));
        }

        [Fact]
        public void AFrameListsTheVisualizationsItWasGiven()
        {
            var frame = new VisualFrameInfo();
            string changed = null;
            // The handler records whether SetContainedVisualizations raised FrameReferenceChanged.
            frame.FrameReferenceChanged += tn => changed = "raised";
            frame.SetContainedVisualizations(new[] { "Visu1", "Visu2" }, -1, Guid.Empty);
            Assert.Equal("raised", changed);
            Assert.Equal(new[] { "Visu1", "Visu2" }, frame.ContainedVisualizations);
            // The references keep the given order, so the last one names "Visu2".
            Assert.Equal("Visu2", frame.ReferencedVisualizations.Last().ReferencedVisualization);
            Assert.Equal(new[] { "Visu1", "Visu2" }, SaveAndReadBack(frame).ContainedVisualizations);
        }

        [Fact]
        public void ADuplicateWithRecentChildrenLeavesTheTabOrderNodeInTheSource()
        {
            // Nothing here goes through Create, so the engine is initialized directly.
            SystemInstances.Engine.Initialize();
            var visu = new VisualizationNode();
            var tab = new StructuredTypeNode(null, "Tab", false, null, null, null);
            // The Index child is flagged as a tab-order node, the kind of node the test follows
            // through duplication.
            tab.AddChild(new BasicTypeNode(tab, "Index", null, true, null, null) { Flags = BasicTypeNodeFlags.IsTabOrderNode });
            visu.AddChild(tab);
            var dupl = (TypeNode)visu.GetDuplicateWithRecentChildren(-1, Guid.Empty);
            // The original tab node still has the visualization as its parent, so duplicating did
            // not take it over.
            Assert.Same(visu, tab.Parent);
            // The duplicate holds its own copy, a different object from the source's child.
            Assert.NotSame(tab, dupl.GetChild(0));
        }

        [Fact]
        public void AnOldExecuteProgramCommandIsQuotedOnceThroughTwoLoads()
        {
            var item = new ExecuteCommandItem { Command = "ExecuteProgram", Parameter1 = "notepad.exe" };
            // Saved and read twice: after two loads the parameter has exactly one pair of single
            // quotes, so loading a value that is already quoted does not quote it again.
            ExecuteCommandItem read = SaveAndReadBack(SaveAndReadBack(item));
            Assert.Equal("'notepad.exe'", read.Parameter1);
        }

        /// <summary>A local variable of the visualization as an input action's argument: its value, and what the action writes to it.</summary>
        static InputVariable Local(string stName, object value, Dictionary<string, object> written, object tag = null)
        {
            // Both WriteValue and WriteValueAsString store their first argument under the
            // variable's name, so the test can see what the action wrote.
            Func<object[], object> write = args => { written[stName] = args[0]; return null; };
            var variable = Tests.P089.Fake.Of<PELTELOR.ElreVia.Core.LanguageModel.IVariable>("WriteValue", write, "WriteValueAsString", write);
            var varRef = Tests.P089.Fake.Of<PELTELOR.ElreVia.Core.Online.IOnlineVarRef>("Value", value, "Variable", variable, typeof(PELTELOR.ElreVia.VisuGenerated.ILocalVisualizationVarRef));
            // The tag is kept on the input variable; the snippet test passes the call expression
            // as the tag of stOutputValue.
            return new InputVariable(stName, null, null, tag, PELTELOR.ElreVia.VisuGenerated.InputVariableFlags.None) { OnlineVarRef = varRef };
        }

        [Fact]
        public void ABackspaceAfterAnAssignmentInAnSTSnippetEditsItsOwnVariables()
        {
            var written = new Dictionary<string, object>();
            // The fake call's text and callee name match the call written in the snippet executed
            // below.
            var call = Tests.P089.Fake.Of<PELTELOR.ElreVia.Core.LanguageModel.ICallExpression>(
                "ToString", "VisuDlg_ProcessBack(stOutputValue, stVariableValue, iCaretPosition, iSelectionStart, iSelectionEnd, bInit)",
                "Callee", Tests.P089.Fake.Of<PELTELOR.ElreVia.Core.LanguageModel.IExprement>("ToString", "VisuDlg_ProcessBack"));
            // Starting state: x = 5, y = 7, output and variable value "12", caret at 3, empty
            // selection from 0 to 0.
            var variables = new PELTELOR.ElreVia.VisuGenerated.IInputVariable[]
            {
                Local("x", 5, written), Local("y", 7, written),
                Local("stOutputValue", "12", written, call), Local("stVariableValue", "12", written), Local("iCaretPosition", (short)3, written),
                Local("iSelectionStart", (short)0, written), Local("iSelectionEnd", (short)0, written), Local("bInit", false, written)
            };
            var arguments = Tests.P089.Fake.Of<PELTELOR.ElreVia.VisuGenerated.IIntegratedVisuInputActionExecuteArguments>("GeneratedVisualizationInstance", Tests.P089.Fake.Of<PELTELOR.ElreVia.VisuGenerated.IGeneratedVisualizationInstance>());
            new STSnippetInputAction("x := y; VisuDlg_ProcessBack(stOutputValue, stVariableValue, iCaretPosition, iSelectionStart, iSelectionEnd, bInit);").Execute(arguments, variables, null, null);
            // The assignment copies y's 7 into x.
            Assert.Equal(7, written["x"]);
            // The backspace call turns "12" into "1" and moves the caret from 3 to 2.
            Assert.Equal("1", written["stVariableValue"]);
            Assert.Equal((short)2, written["iCaretPosition"]);
        }

        [Fact]
        public void TheUpButtonMovesTheSelectedCommandUpAndTheDownButtonDown()
        {
            var factory = (IInputActionFactory)Create(typeof(ExecuteCommandInputActionFactory));
            // The using block disposes the control the factory created.
            using (var control = (ExecuteCommandInputActionControl)factory.CreateControl())
            {
                var list = new ExecuteCommandList();
                list.Add(new ExecuteCommandItem { Command = "A" });
                list.Add(new ExecuteCommandItem { Command = "B" });
                control.ExecuteCommandList = list;
                // The delegate is declared as null first so the lambda can call itself to collect
                // every nested control, not only direct children.
                Func<Control, System.Collections.Generic.IEnumerable<Control>> all = null;
                all = c => c.Controls.Cast<Control>().SelectMany(d => new[] { d }.Concat(all(d)));
                // Row 1 holds command B.
                all(control).OfType<TreeTableView>().Single().GetNodeAtRow(1).Selected = true;
                all(control).OfType<Button>().Single(b => b.Name == "buttonUp").PerformClick();
                // The up button moves B above A.
                Assert.Equal("BA", list[0].Command + list[1].Command);
                all(control).OfType<Button>().Single(b => b.Name == "buttonDown").PerformClick();
                // The down button restores AB, which holds only if B is still the selected command
                // after it moved.
                Assert.Equal("AB", list[0].Command + list[1].Command);
            }
        }

        [Fact]
        public void TheNumpadExponentSwitchKeepsADecimalValue()
        {
            string output = string.Empty, value = "1.5";
            short caret = 0, start = 0, end = 0;
            bool init = false;
            // The value starts as 1.5 and must still parse to 1.5 with the invariant culture after
            // the switch.
            InputSTUtilityFunctions.VisuDlg_ProcessExpFloatFormatSwitch(ref output, ref value, ref caret, ref start, ref end, ref init, false);
            Assert.Equal(1.5f, float.Parse(value, System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
