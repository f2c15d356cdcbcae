/*
 * Tests the input assistant's categories, argument formatters, dialog and batch command against
 * the shared engine. Most category tests replace the language model with fakes. Program and
 * Signature build a fake signature, and LanguageModel wraps it in a fake pre-compile context and
 * manager. It then sets that manager on a provider of the input assistant's environment type
 * through Bag.Set, and the tests dispose the returned Bag with using. Other tests build a real
 * TestProject with POUs written in structured text. Dialog tests reach its private fields through
 * Field and close the dialog in a finally block.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;
using Tests.P089;
using Xunit;

namespace Tests.P066
{
    /// <summary>
    /// Tests in one xUnit collection don't run in parallel with each other, and these all drive the
    /// one engine of SystemInstances and set static state such as its frame.
    /// </summary>
    [Collection("Projects of the engine")]
    public class InputAssistantTests
    {
        /// <summary>
        /// One guid for the whole run; Program gives it to the fake program as ObjectGuid, and
        /// tests pass it to GetItems as the context to see the variables from inside that program.
        /// </summary>
        static readonly Guid PRG = Guid.NewGuid();

        /// <summary>
        /// xUnit builds a new instance of the class for each test, so the engine is initialized
        /// before every test, not once.
        /// </summary>
        public InputAssistantTests()
        {
            SystemInstances.Engine.Initialize();
        }

        /// <summary>
        /// Returns its argument unchanged; it only gives a lambda the delegate type
        /// Func&lt;object[], object&gt;, without which a lambda can't stand where an object is
        /// expected, as in the pairs given to Fake.Of.
        /// </summary>
        static Func<object[], object> F(Func<object[], object> f) { return f; }

        static T Create<T>(string guid)
        {
            // A wrong T fails here with InvalidCastException, and a malformed guid string fails in
            // the Guid constructor.
            return (T)ComponentManager.Singleton.CreateInstance(new Guid(guid));
        }

        static IVariable2 Variable(string name, VarFlag flag)
        {
            // GetFlag compares its first argument with the one flag given, so Variable("in1",
            // VarFlag.InPut) answers true for InPut and false for every other flag.
            return Fake.Of<IVariable2>("Name", name, "OrgName", name, "GetFlag", F(x => (VarFlag)x[0] == flag),
                "Type", Fake.Of<IType>("Class", TypeClass.Int));
        }

        /// <summary>A program with an input, an output and a local variable.</summary>
        static ISignature Program()
        {
            // One variable per flag, so a filter test can tell which flag it kept: in1 input, out1
            // output, loc local.
            return Signature("PLC_PRG", PRG, Operator.prg, Variable("in1", VarFlag.InPut), Variable("out1", VarFlag.OutPut), Variable("loc", VarFlag.Local));
        }

        static ISignature Signature(string name, Guid guid, Operator pouType, params IVariable2[] variables)
        {
            // HasAttribute is true only for "show-toplevel"; All holds the variables in the order
            // given, which GetAllVariables of the fake manager hands back as an array.
            return Fake.Of<ISignature2>("Name", name, "OrgName", name, "ObjectGuid", guid, "POUType", pouType,
                "HasAttribute", F(x => (string)x[0] == "show-toplevel"), "All", variables);
        }

        /// <summary>A language model whose one context (of no application) holds the signature.</summary>
        static Bag LanguageModel(params ISignature[] signatures)
        {
            // GetSignature looks the signatures up by ObjectGuid and yields null for an unknown
            // guid, as FirstOrDefault does.
            var context = Fake.Of<IPreCompileContext>("ApplicationGuid", Guid.Empty, "LibraryPath", string.Empty,
                "AllSignatures", signatures, "GetSignature", F(x => signatures.FirstOrDefault(s => s.ObjectGuid.Equals(x[0]))));
            var languageModel = Fake.Of<ILanguageModelManager28>("AllPreCompileContexts", new[] { context }, "GetApplicationNameByGuid", string.Empty,
                "GetAllVariables", F(x => ((ISignature)x[0]).All.Cast<IVariable2>().ToArray()));
            // The environment type is found by name in the assembly of Common; the fake provider's
            // Value is the fake manager.
            return Bag.Set(typeof(Common).Assembly.GetType("PELTELOR.ElreVia.InputAssistant.APEnvironment"), "LanguageModelMgrProvider",
                Fake.Of<ISharedSingleInstanceProvider<ILanguageModelManager28>>("Value", languageModel));
        }

        static string[] Names(IInputAssistantItem[] items)
        {
            // Sorting keeps the assertions free of the order a category yields; the default
            // comparer is culture-aware, so "in1" sorts before "Motor_0" though ordinal order
            // would put the upper-case M first.
            return items.Select(i => i.QualifiedName).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void TheVariablesCategoryOffersTheVariablesOfTheContextsNarrowedByItsFilter()
        {
            var category = Create<IVariablesInputAssistantCategory2>("{F769CD81-01CE-4a23-B68F-9DA743F87FD5}");
            using (LanguageModel(Program()))
            {
                // With Guid.Empty as context and no filter set, all three variables carry the
                // program name as qualifier.
                Assert.Equal(new[] { "PLC_PRG.in1", "PLC_PRG.loc", "PLC_PRG.out1" }, Names(category.GetItems(false, -1, Guid.Empty)));
                // Within the program its variables need no qualifier; the input filter keeps the
                // program's inputs, the local filter its locals.
                category.SetFilter(Filter.InPut);
                // The filter stays set on the category instance, so each GetItems call sees the
                // last SetFilter.
                Assert.Equal(new[] { "in1" }, Names(category.GetItems(false, -1, PRG)));
                category.SetFilter(Filter.FILTER_LOCAL);
                Assert.Equal(new[] { "loc" }, Names(category.GetItems(false, -1, PRG)));
            }
        }

        [Fact]
        public void TheVariablesCategoryOffersTheVariablesThatFollowOneWhoseTypeIsNotResolved()
        {
            var category = Create<IVariablesInputAssistantCategory2>("{F769CD81-01CE-4a23-B68F-9DA743F87FD5}");
            // This fake is given no Type member, unlike those made by Variable, and it stands
            // first in the signature.
            var unresolved = Fake.Of<IVariable2>("Name", "u", "OrgName", "u", "GetFlag", F(x => (VarFlag)x[0] == VarFlag.Local));
            // The expected names hold in1 and loc but not u: the variable without a type is left
            // out and the ones after it are still offered.
            using (LanguageModel(Signature("PLC_PRG", PRG, Operator.prg, unresolved, Variable("in1", VarFlag.InPut), Variable("loc", VarFlag.Local))))
                Assert.Equal(new[] { "PLC_PRG.in1", "PLC_PRG.loc" }, Names(category.GetItems(false, -1, Guid.Empty)));
        }

        [Fact]
        public void TheWatchCategoryOffersTheVariablesOfProgramsButNotOfFunctions()
        {
            var category = Create<IWatchVariablesInputAssistantCategory2>("{5E0439CE-2CCA-4606-ABDD-05A9527695A2}");
            // A function with a local and a static variable; neither may appear among the watch
            // category's items.
            var function = Signature("F", Guid.NewGuid(), Operator.fun, Variable("tmp", VarFlag.Local), Variable("st", VarFlag.Static));
            // The context holds both signatures, yet only PLC_PRG's three variables are expected.
            using (LanguageModel(Program(), function))
                Assert.Equal(new[] { "PLC_PRG.in1", "PLC_PRG.loc", "PLC_PRG.out1" }, Names(category.GetItems(false, -1, Guid.Empty)));
        }

        [Fact]
        public void TheStandardTypesCategoryOffersTheTypesItsCallbackAccepts()
        {
            var category = Create<IStandardTypesInputAssistantCategory>("{6922267C-ED90-4ab7-B273-8DA493EA6541}");
            // Contains keeps the check free of the full list of standard types.
            Assert.Contains("BOOL", category.GetItems(false, -1, Guid.Empty).Select(i => i.Name));

            category = Create<IStandardTypesInputAssistantCategory>("{6922267C-ED90-4ab7-B273-8DA493EA6541}");
            // The callback receives each type name and keeps those it returns true for, here the
            // names starting with L.
            category.CallbackOperator = name => name.StartsWith("L");
            // Compared without sorting, so this also fixes the order in which the category yields
            // the four types.
            Assert.Equal(new[] { "LWORD", "LINT", "LREAL", "LTIME" }, category.GetItems(false, -1, Guid.Empty).Select(i => i.Name));
        }

        [Fact]
        public void TheFormattersListTheInputsAndOutputsOfAProgramOrBlock()
        {
            using (var project = new TestProject())
            {
                // One input a, one temporary t and one output q, so the formatters can show which
                // kinds they list.
                Guid pou = project.AddPOU(project.AddApplication(), "P", "PROGRAM P\nVAR_INPUT\n\ta : INT;\nEND_VAR\nVAR_TEMP\n\tt : INT;\nEND_VAR\nVAR_OUTPUT\n\tq : BOOL;\nEND_VAR\n", "");
                IPreCompileContext context;
                // FindSignature looks the POU up by its object guid and also hands back the
                // context it was found in.
                ISignature signature = SystemInstances.LanguageModelMgr.FindSignature(pou, out context);
                // The input gets ":=" and the output "=>", each with nothing after it; the
                // temporary t does not appear.
                Assert.Equal("(a:= , q=> );", Create<IInputAssistantArgumentsFormatter>("{4FA824C2-D566-44d1-B911-3AC22AC17A97}").FormatString(signature));
                var formatter = Create<IInputAssistantArgumentsFormatter2>("{026107CA-1E83-452b-988A-A66F14620C84}");
                formatter.SetFlag(FormatterFlags.PlaceholderForAssignmentTarget, true);
                // With the placeholder flag the text opens with " := " for the assignment target,
                // and the output q drops out of the list.
                Assert.Equal(" := (a:= );", formatter.FormatString(signature));
            }
        }

        [Fact]
        public void TheVariablesCategoryOffersWhatTheProjectsPOUsDeclare()
        {
            var category = Create<IVariablesInputAssistantCategory2>("{F769CD81-01CE-4a23-B68F-9DA743F87FD5}");
            using (var project = new TestProject())
            {
                Guid application = project.AddApplication();
                project.AddPOU(application, "Motor", "FUNCTION_BLOCK Motor\nVAR_INPUT\n\tbStart : BOOL;\nEND_VAR\n", "");
                Guid pou = project.AddPOU(application, "PLC_PRG", "PROGRAM PLC_PRG\nVAR_INPUT\n\tin1 : INT;\nEND_VAR\nVAR\n\tMotor_0 : Motor;\n\tx : INT;\nEND_VAR\n", "");
                // Inside PLC_PRG the names come unqualified; Motor_0, an instance of the block
                // Motor, is offered, but Motor's input bStart is not.
                Assert.Equal(new[] { "in1", "Motor_0", "x" }, Names(category.GetItems(false, project.Handle, pou)));
                category.SetFilter(Filter.InPut);
                Assert.Equal(new[] { "in1" }, Names(category.GetItems(false, project.Handle, pou)));
            }
        }

        static T Field<T>(object o, string name)
        {
            // GetField searches only the runtime type's own private fields, so a misspelt name or
            // a base-class field gives null and a NullReferenceException at GetValue.
            return (T)o.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(o);
        }

        [Fact]
        public void TheDialogShowsTheCategoriesOfItsTargetAndFindsTheirItemsByText()
        {
            var categories = new IInputAssistantCategory[] {
                Create<IInputAssistantCategory>("{F769CD81-01CE-4a23-B68F-9DA743F87FD5}"),
                Create<IInputAssistantCategory>("{6922267C-ED90-4ab7-B273-8DA493EA6541}") };
            var target = Fake.Of<IInputAssistantTarget>("IsEnabled", true, "GetInputAssistantCategories", categories);
            var dialog = new InputAssistantDialog();
            // The using wraps the try, so the dialog is closed before the Bag of the fake language
            // model is disposed.
            using (LanguageModel(Program()))
            try
            {
                dialog.Initialize(target, -1, Guid.Empty, null);
                dialog.Show();
                // Lets the window's pending messages run after Show, before the category model is
                // read.
                System.Windows.Forms.Application.DoEvents();
                // The sentinel is the root of the category model; its two children are the two
                // categories the target gave.
                Assert.Equal(2, Field<InputAssistantCategoryModel>(dialog, "_categoryModel").Sentinel.ChildCount);

                // Setting Text alone runs the search; the search model's sentinel holds one node
                // per hit.
                Field<System.Windows.Forms.TextBox>(dialog, "_findWhatTextBox").Text = "real";
                var found = Field<TextSearchItemModel>(dialog, "_textSearchModel").Sentinel;
                // Order matters: REAL, LREAL and ANY_REAL are compared as they stand in the model.
                Assert.Equal(new[] { "REAL", "LREAL", "ANY_REAL" }, Enumerable.Range(0, found.ChildCount).Select(i => ((TextSearchItemNode)found.GetChild(i)).Item.Name));
                // found is not read again after this change, so the same sentinel must be refilled
                // with the new hits.
                Field<System.Windows.Forms.TextBox>(dialog, "_findWhatTextBox").Text = "in1";
                // The in1 hit comes from the variables category, compared by reference, and
                // carries the qualifier since the context is Guid.Empty.
                Assert.Equal(categories[0], ((TextSearchItemNode)found.GetChild(0)).Category);
                Assert.Equal("PLC_PRG.in1", ((TextSearchItemNode)found.GetChild(0)).Item.Name);
            }
            finally
            {
                dialog.Close();   // a modeless dialog is disposed by closing it
            }
        }

        [Fact]
        public void TheDialogOpensWithTheColumnWidthsItWasClosedWith()
        {
            var target = Fake.Of<IInputAssistantTarget>("IsEnabled", true, "GetInputAssistantCategories", new[] { Create<IInputAssistantCategory>("{6922267C-ED90-4ab7-B273-8DA493EA6541}") });
            int width = 0;
            // Two dialogs in turn: each reads column 0's width on opening and sets it to 123
            // before closing.
            for (int i = 0; i < 2; i++)
            {
                var dialog = new InputAssistantDialog();
                try
                {
                    dialog.Initialize(target, -1, Guid.Empty, null);
                    dialog.Show();
                    var columns = Field<PELTELOR.ElreVia.Controls.Controls.TreeTableView>(dialog, "_itemsView").Columns;
                    width = columns[0].Width;
                    columns[0].Width = 123;
                }
                finally
                {
                    dialog.Close();
                }
            }
            // Each pass uses a new dialog, so 123 reaches the second one only if the width set in
            // the first outlives Close.
            Assert.Equal(123, width);
        }

        [Fact]
        public void TheDocumentationFileHoldsOnlyTheLastPageWhenItIsShorter()
        {
            var dialog = new InputAssistantDialog();
            try
            {
                // UpdateDocumentation is private and called by reflection with one page of markup;
                // it writes the file whose path the dialog keeps in _stDocumentationTempFile.
                typeof(InputAssistantDialog).GetMethod("UpdateDocumentation", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(dialog, new object[] { "<HTML></HTML>" });
                // ReadAllText reads the whole file, so any text beyond this page fails the test.
                Assert.Equal("<HTML></HTML>", System.IO.File.ReadAllText(Field<string>(dialog, "_stDocumentationTempFile")));
            }
            finally
            {
                dialog.Close();
            }
        }

        [Fact]
        public void TheDialogInsertsAProgramOfTheProjectWithItsArguments()
        {
            using (var project = new TestProject())
            {
                Guid pou = project.AddPOU(project.AddApplication(), "PLC_PRG", "PROGRAM PLC_PRG\nVAR_INPUT\n\tin1 : INT;\nEND_VAR\n", "");
                string inserted = null;
                // InputAssistantCompleted joins its first two arguments into inserted, checked
                // after the OK click.
                var target = Fake.Of<IInputAssistantTarget4>("IsEnabled", true, "GetInputAssistantCategories", new[] { Create<IInputAssistantCategory>("{D21A3FC9-711A-4446-BC4F-AFDB13D4D084}") },
                    "ProgramArgumentsFormatter", Create<IInputAssistantArgumentsFormatter>("{4FA824C2-D566-44d1-B911-3AC22AC17A97}"), "InputAssistantCompleted", F(x => inserted = (string)x[0] + x[1]));
                var dialog = new InputAssistantDialog();
                try
                {
                    dialog.Initialize(target, project.Handle, pou, null);
                    dialog.Show();
                    // The search runs on the real project, with the program's guid as the dialog's
                    // context.
                    Field<System.Windows.Forms.TabControl>(dialog, "_tabControl").SelectedIndex = 0;   // text search
                    Field<System.Windows.Forms.TextBox>(dialog, "_findWhatTextBox").Text = "PLC_PRG";
                    // The first row of the search result is selected, so OK inserts that item.
                    Field<PELTELOR.ElreVia.Controls.Controls.TreeTableView>(dialog, "_textSearchView").Nodes[0].Selected = true;
                    Field<System.Windows.Forms.Button>(dialog, "_okButton").PerformClick();
                    // The program name followed by the formatter's "(in1:= );".
                    Assert.Equal("PLC_PRG(in1:= );", inserted);
                }
                finally
                {
                    dialog.Close();
                }
            }
        }

        [Fact]
        public void TheCommandRunsByItsBatchWordAndTakesNoArguments()
        {
            // The command needs a frame on the engine; the frame is disposed and cleared in
            // finally, so later tests of the collection find none.
            SystemInstances.Engine.Frame = new Frame();
            try
            {
                Run();
            }
            finally
            {
                ((Frame)SystemInstances.Engine.Frame).Dispose();
                SystemInstances.Engine.Frame = null;
            }
        }

        static void Run()
        {
            string[] arguments;
            var commands = (CommandManager)SystemInstances.Engine.CommandManager;
            // The out arguments are not checked here.
            IStandardCommand command = commands.FindBatchCommand(new[] { "inputassistant" }, out arguments);
            Assert.IsType<InputAssistantCommand>(command);
            command.ExecuteBatch(new string[0]);   // no editor in front of the frame: no dialog opens
            // Any argument is refused with BatchTooManyArgumentsException.
            Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "x" }));
        }
    }
}
