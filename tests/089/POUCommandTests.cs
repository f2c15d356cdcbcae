/*
 * Checks the batch command that adds an interface's methods to a function block, first its batch
 * words and argument checks, then a run on a real project. The second test builds an application
 * holding interface ITF with methods Start and Stop, a block Motor that implements ITF and a block
 * Lone that implements nothing. It selects each block in turn and runs the command through the
 * command manager while console output is captured. It then inspects the objects below each block
 * and the captured text.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace Tests.P089
{
    /// <summary>
    /// Tests in the same xUnit collection never run in parallel, so this class and the others in
    /// the collection take turns with the engine's shared state: the frame, the console and the
    /// open projects.
    /// </summary>
    [Collection("Projects of the engine")]
    public class POUCommandTests
    {
        [Fact]
        public void ImplementInterfacesTakesOneBooleanArgument()
        {
            var command = (ImplementInterfacesCommand)ComponentManager.Singleton.CreateInstance(new Guid("{33A0DD76-F43A-4e2c-BBC6-113810643A0A}"));
            // The command is found by these two batch words, and creating arguments from the value
            // true gives the single string "True".
            Assert.Equal(new[] { "object", "implementinterfaces" }, command.BatchCommand);
            Assert.Equal(new[] { "True" }, command.CreateBatchArguments(true));

            // ExecuteBatch checks its arguments before running: null, no word, two words or a word
            // that is not a boolean ("yes") each throw, while the run below passes the single word
            // "true".
            Assert.Throws<ArgumentNullException>(() => command.ExecuteBatch(null));
            Assert.Throws<BatchTooFewArgumentsException>(() => command.ExecuteBatch(new string[0]));
            Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "true", "true" }));
            Assert.Throws<BatchWrongArgumentTypeException>(() => command.ExecuteBatch(new[] { "yes" }));
        }

        [Fact]
        public void ImplementInterfacesAddsTheMethodsOfTheInterfacesToTheSelectedFunctionBlock()
        {
            // The engine is initialized before its object manager is read on the next line.
            SystemInstances.Engine.Initialize();
            IObjectManager om = SystemInstances.ObjectMgr;
            using (var project = new TestProject())
            using (var frame = new Frame())
            {
                Guid application = project.AddApplication();
                // The object made from this factory with the text "INTERFACE ITF" is added below
                // the application as ITF, and its methods are then added below it.
                var interfaces = (IObjectFactory)ComponentManager.Singleton.CreateInstance(new Guid("{ba500454-239a-4e1c-91e7-b63c8126b31b}"));
                Guid itf = om.AddObject(project.Handle, application, Guid.NewGuid(), interfaces.Create(new[] { "INTERFACE ITF\n" }), "ITF", -1);
                var methods = (IObjectFactory)ComponentManager.Singleton.CreateInstance(new Guid("{0C5E8F3A-7B41-4E29-A6D8-52F1C9B3E760}"));
                // Each method declares the input nSpeed and the local nStep, both written with a
                // single space before the colon, which the assertions below compare against.
                foreach (string stMethod in new[] { "Start", "Stop" })
                    om.AddObject(project.Handle, itf, Guid.NewGuid(), methods.Create(new[] { "METHOD " + stMethod + "\nVAR_INPUT\n\tnSpeed : INT;\nEND_VAR\nVAR\n\tnStep : INT;\nEND_VAR\n" }), stMethod, -1);
                // AddPOU places both blocks directly below the application; only Motor names ITF
                // after IMPLEMENTS.
                Guid motor = project.AddPOU(application, "Motor", "FUNCTION_BLOCK Motor IMPLEMENTS ITF\n", "");
                Guid lone = project.AddPOU(application, "Lone", "FUNCTION_BLOCK Lone\n", "");
                // The command needs the frame to select nodes and show its dialog, and the console
                // is swapped so the messages it prints can be read afterwards.
                SystemInstances.Engine.Frame = frame;
                TextWriter console = Console.Out;
                var output = new StringWriter();
                try
                {
                    Console.SetOut(output);
                    // Motor runs first, then Lone, each with its own selection, so the captured
                    // output holds both runs; the selected node is looked up in one structured
                    // view and, when that view lacks it, in a second one.
                    foreach (Guid selected in new[] { motor, lone })
                    {
                        ((Project)project.Project).SelectedSVNodes = new[] { om.GetStructuredView(project.Handle, new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}")).GetNode(selected)
                            ?? om.GetStructuredView(project.Handle, new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}")).GetNode(selected) };
                        // The helper is handed the command run and a callback that accepts a
                        // SelectImplementationLanguageDialog by clicking its accept button.
                        Tests.P002.AutoDeclareTests.Answer<SelectImplementationLanguageDialog>(() => Run("object", "implementinterfaces", "true"), dialog => dialog.AcceptButton.PerformClick());
                    }
                }
                finally
                {
                    // Restored in finally, so a failing run does not leave the console redirected
                    // or the frame set for the next test.
                    Console.SetOut(console);
                    SystemInstances.Engine.Frame = null;
                }
                // The methods of the interface, declared as the interface declares them; a block without interfaces gets none.
                Guid[] added = om.GetMetaObjectStub(project.Handle, motor).SubObjectGuids;
                // The new methods keep the interface's order, Start then Stop.
                Assert.Equal(new[] { "Start", "Stop" }, added.Select(g => om.GetMetaObjectStub(project.Handle, g).Name));
                string stDeclaration = ((ITextVarDeclObject)((IPOUMethodObject)om.GetObjectToRead(project.Handle, added[0]).Object).Interface).TextDocument.Text;
                Assert.Contains("METHOD Start", stDeclaration);
                // The declaration is written again rather than copied: the variable name is
                // followed by a tab before the colon, as in "\tnSpeed\t: INT;", where the
                // interface had a space.
                Assert.Contains("\tnSpeed\t: INT;", stDeclaration);
                Assert.EndsWith("END_VAR\nVAR\n\tnStep\t: INT;\nEND_VAR\n", stDeclaration);
                Assert.Empty(om.GetMetaObjectStub(project.Handle, lone).SubObjectGuids);
                // The captured output of the two runs holds "No methods found", and Lone has
                // received no methods.
                Assert.Contains("No methods found", output.ToString());
            }
        }

        /// <summary>
        /// Finds the command whose batch words start the word list and runs it with the remaining
        /// words, here "true".
        /// </summary>
        static void Run(params string[] words)
        {
            string[] arguments;
            ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(words, out arguments).ExecuteBatch(arguments);
        }
    }
}
