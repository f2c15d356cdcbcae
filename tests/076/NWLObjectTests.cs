/*
 * Tests the network-list implementation object behind FBD, LD and IL POUs. Networks, box trees and
 * IL lines are built in memory, turned into structured text, saved and read back through a
 * TestProject, searched and edited by position, and changed by refactorings. CreatePOU makes a POU
 * through the POU factory with one of the implementation factories; Assign, Input and
 * CallsInFBDAndIL build the trees. Refactorings go through the platform's refactoring service with
 * a Refs collection that pairs each cross reference, made from an element id, offset and length,
 * with its operation. ILLines renders IL lines as one string for the assertions.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;
using Tests.P089;
using Xunit;
using Operand = PELTELOR.ElreVia.NWLObject.Operand;
using Strings = PELTELOR.ElreVia.NWLObject.Strings;

namespace Tests.P076
{
    /// <summary>
    /// The collection keeps these tests from running beside others that use the same engine and
    /// option storage.
    /// </summary>
    [Collection("Projects of the engine")]
    public class NWLObjectTests
    {
        /// <summary>
        /// NWLObjectType is also the type guid the implementation must report and, in braces and
        /// upper case, the name of the option key.
        /// </summary>
        static readonly Guid FBDFactory = new Guid("{C2E2244B-C806-41b4-8AD3-7A0E25CE1393}");
        static readonly Guid LDFactory = new Guid("{29148BEB-8DD2-4bb8-8B77-AB9FE196C1BA}");
        static readonly Guid ILFactory = new Guid("{7CED0289-1A1E-4049-AFC8-6B798C73F499}");
        static readonly Guid NWLObjectType = new Guid("{25E509DE-33D4-4447-93F8-C9E4EA381C8B}");

        static POUObject CreatePOU(Guid implementationFactory, string declaration)
        {
            var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(POUObjectFactoryTests.POUFactory);
            // The factory takes its arguments as strings: the empty guid, the implementation
            // factory's guid, an empty string, the declaration and the POU level as an int.
            return (POUObject)factory.Create(new[] { Guid.Empty.ToString(), implementationFactory.ToString(), "", declaration, ((int)POULevel.Program).ToString() });
        }

        static BoxTreeOperand Input(string expression)
        {
            // One input operand of a box, holding the expression text.
            var input = new BoxTreeOperand();
            input.Operand.OperandExpr = expression;
            return input;
        }

        /// <summary>x := box(inputs), the box's inputs operands.</summary>
        static BoxTreeAssign Assign(string output, BoxTreeBox box, params string[] inputs)
        {
            // Appends to the caller's box, so that box carries the inputs afterwards; an empty
            // string still adds an operand.
            foreach (string input in inputs)
                box.AppendInputItem(Input(input));
            var assign = new BoxTreeAssign();
            // The box is input tree 0 and the output operand the only output, giving output :=
            // box(inputs).
            assign.SetInputTree(0, box);
            assign.Outputs.AppendOutputItem(new Operand { OperandExpr = output });
            return assign;
        }

        /// <summary>Runs the body with an option of the network editors set, then removes it.</summary>
        static void WithOption(string name, int value, Action body)
        {
            // The subkey is the type guid in braces, upper case, under the user root:
            // "{25E509DE-33D4-4447-93F8-C9E4EA381C8B}".
            IOptionKey key = SystemInstances.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(NWLObjectType.ToString("B").ToUpperInvariant());
            key[name] = value;
            try
            {
                body();
            }
            finally
            {
                // Removed in finally so the option is gone even when an assertion fails; the
                // subkey itself stays.
                key.DeleteValue(name);
            }
        }

        [Fact]
        public void AnFBDPOUIsSavedWithItsNetworksAndReadBack()
        {
            POUObject pou = CreatePOU(FBDFactory, "PROGRAM P\nVAR a, b, x : BOOL; END_VAR\n");
            var nwl = (NWLImplementationObject)pou.Implementation;
            Assert.Equal(NWLObjectType, TypeGuidAttribute.FromObject(nwl).Guid);
            Assert.Equal("Fbd", nwl.DefaultViewMode);
            // The FBD factory's object already has a network 0, which the test fills.
            INetwork network = nwl.GetNetwork(0);
            network.Title = "first";
            network.AppendTree(Assign("x", new BoxTreeBox { BoxType = "AND" }, "a", "b"));

            using (var project = new TestProject())
            {
                IObjectManager objects = SystemInstances.ObjectMgr;
                Guid guid = objects.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), pou, "P", -1);
                project.SaveAndReopen();

                var read = (NWLImplementationObject)((POUObject)objects.GetObjectToRead(project.Handle, guid).Object).Implementation;
                // NotSame shows the object was read back from the saved project, not handed out as
                // the same instance.
                Assert.NotSame(nwl, read);
                Assert.Equal("first", read.GetNetwork(0).Title);
                // Tree 0 of network 0 is the assignment, its RValue the AND box, whose inputs must
                // return in the order a, b.
                var box = (IBoxTreeBox)((IBoxTreeAssign)read.GetNetwork(0).GetTree(0)).RValue;
                Assert.Equal(new[] { "a", "b" }, box.InputItemList.Select(t => ((IBoxTreeOperand)t).Operand.OperandExpr));
                Assert.Contains("x := (a AND b);", read.GetImplementationSnippet());
            }
        }

        [Fact]
        public void TheLDAndILFactoriesFillTheFirstNetworkAsTheOptionsSay()
        {
            // With the LD option at 1, the first network holds one rung with a Boolean output and
            // a right side of type BOOL.
            WithOption("DefaultLDNetworkContent", 1, () =>
            {
                var ld = (NWLImplementationObject)((IImplementationObjectFactory)ComponentManager.Singleton.CreateInstance(LDFactory)).Create();
                Assert.Equal("Ld", ld.DefaultViewMode);
                var rung = (IBoxTreeAssign)ld.GetNetwork(0).GetTree(0);
                Assert.True(((IOperand2)rung.Outputs.List[0]).Boolean);
                Assert.Equal("BOOL", ((IBoxTreeOperand)rung.RValue).Operand.Type);
            });
            // With the IL option at 1, the first network starts in IL with an LD and an ST line.
            WithOption("DefaultILNetworkContent", 1, () =>
            {
                var il = (NWLImplementationObject)((IImplementationObjectFactory)ComponentManager.Singleton.CreateInstance(ILFactory)).Create();
                var network = (INetworkWithIL)il.GetNetwork(0);
                Assert.True(network.ILActive);
                Assert.Equal(new[] { "LD", "ST" }, Enumerable.Range(0, network.ILLineCount).Select(i => network.GetILLine(i).Operator));
                network.GetILLine(0).Operand.OperandExpr = "a";
                network.GetILLine(1).Operand.OperandExpr = "x";
                // The snippet ends with x := a; and its CRLF.
                Assert.EndsWith("x := a;\r\n", il.GetImplementationSnippet());
            });
            // Made after both options are deleted; the first FBD network has no items.
            var fbd = (NWLImplementationObject)((IImplementationObjectFactory)ComponentManager.Singleton.CreateInstance(FBDFactory)).Create();
            Assert.Equal(0, fbd.GetNetwork(0).NetworkItemCount);
        }

        [Fact]
        public void ILLinesBecomeST()
        {
            var network = new Network();
            network.ActivateIL(Guid.Empty);
            // Each entry is split at spaces into operator, optional prefix and operand, with ( and
            // ) moved into the postfix.
            foreach (var line in new[] { "LD a", "ANDN b", "ST x", "S y", "JMPCN l", "CAL( fb", "IN := a", "Q => z)", "LD c", "GT 5", "RETC" })
            {
                string[] parts = line.Split(' ');
                // The operator loses a trailing (, so "CAL( fb" gives operator CAL.
                var il = new ILStatement { Operator = parts[0].TrimEnd('(') };
                // Only three-part lines have a prefix: "IN := a" gives :=, "Q => z)" gives =>.
                il.PreFix = parts.Length == 3 ? parts[1].TrimEnd(')') : "";
                il.Operand.OperandExpr = parts[parts.Length - 1].TrimEnd(')');
                // Postfix ) when the line ends with it, else ( when the operator carried it: "CAL(
                // fb" gets (, "LD a" nothing.
                il.PostFix = line.EndsWith(")") ? ")" : parts[0].EndsWith("(") ? "(" : "";
                network.AppendILLine(il);
            }
            var sb = new LStringBuilder();
            network.GetImplementationSnippetFromIL(sb, false, false);
            // (a AND NOT(b)) from LD and ANDN serves ST, S and JMPCN in turn: S sets y when it is
            // true, JMPCN jumps when it is false; the CAL lines form one call, and LD c with GT 5
            // becomes the condition of RETC.
            Assert.Equal(
                "x := (a AND NOT(b));\r\n" +
                "IF (a AND NOT(b)) THEN y := TRUE; END_IF;\r\n" +
                "IF NOT((a AND NOT(b))) THEN JMP l; END_IF;\r\n" +
                "fb(IN := a, Q => z);\r\n" +
                "IF (c > 5) THEN RETURN; END_IF;\r\n", sb.ToString());
        }

        [Fact]
        public void BoxesAndModifiersBecomeST()
        {
            var nwl = new NWLImplementationObject();
            var network = new Network();
            nwl.AppendNetwork(network);
            // ADD sums all three inputs; the negated output wraps the sum: s := NOT((a + b + c));.
            BoxTreeAssign sum = Assign("s", new BoxTreeBox { BoxType = "ADD" }, "a", "b", "c");
            ((Flags)sum.Outputs.List[0].Flags).Negation2 = true;
            network.AppendTree(sum);
            // Set2 turns the assignment into a condition: q is set to TRUE only if the LIMIT call
            // is true.
            BoxTreeAssign set = Assign("q", new BoxTreeBox { BoxType = "LIMIT" }, "0", "v", "9");
            ((Flags)set.Outputs.List[0].Flags).Set2 = true;
            network.AppendTree(set);
            // A TON call with an empty instance expression, so the code uses an implicit instance.
            var timer = new BoxTreeBox { BoxType = "TON", CallType = Operator.FB_Call };
            timer.InputParams.AppendParam("IN", "BOOL");
            timer.OutputParams.AppendParam("Q", "BOOL");
            timer.Instance.OperandExpr = "";
            network.AppendTree(Assign("done", timer, "start"));

            string code = nwl.GetImplementationSnippet();
            Assert.Contains("s := NOT((a + b + c));", code);
            Assert.Contains("IF LIMIT(0, v, 9) THEN q := TRUE; END_IF;", code);
            // GetName with null, the timer's id and 1 gives the name the snippet used, so the test
            // needn't spell it.
            string instance = ImplicitVariablesList.GetName(null, timer.Id, 1);
            Assert.Contains(instance + "(IN := start);", code);
            // The input goes into the call; the output Q is read from the instance afterwards.
            Assert.Contains("done := " + instance + ".Q;", code);
            Assert.True(nwl.IsConsistent);
            // A snippet provider over an empty BoxTreeAssign reports Inconsistent, while the
            // object itself is consistent.
            Assert.True(new NWLLanguageSnippetProvider(new LStringBuilder(), new BoxTreeAssign(), null, -1, nwl, false, true, true, true, false, false).Inconsistent);

            // The implicit instance is declared with the instancevar attribute, which also stands
            // as the object's signature attributes.
            Assert.Contains("{attribute 'instancevar'} " + instance + " : TON;", nwl.GetDeclarationSnippet());
            Assert.Equal("{attribute 'instancevar'}", nwl.SignatureAttributes);
        }

        [Fact]
        public void IdsAreSetByTheOwnerAndANetworkAddedLaterGetsNewOnes()
        {
            POUObject pou = CreatePOU(FBDFactory, "PROGRAM P\n");
            var nwl = (NWLImplementationObject)pou.Implementation;
            var added = new Network();
            added.AppendTree(Assign("x", new BoxTreeBox { BoxType = "OR" }, "a", "b"));
            NetworkEventArgs2 change = null;
            nwl.Changed += (sender, e) => change = e;
            // The handler keeps the last event args; appending after the factory's network 0 must
            // report an insert at index 1.
            nwl.AppendNetwork(added);

            Assert.Equal(NetworkOperation.Insert, change.Operation);
            Assert.Equal(1, change.Index);
            var ids = new System.Collections.Generic.List<long>();
            // More than five ids, none negative and no duplicates show the appended network's
            // items got ids of their own.
            nwl.Accept(new NWLItemVisitor(new IdCollector(ids)));
            Assert.True(ids.Count > 5 && ids.All(id => id >= 0));
            Assert.Equal(ids.Count, ids.Distinct().Count());
        }

        /// <summary>
        /// Adds the Id of every item handed to Process to the caller's list; Finished returns false
        /// at every call.
        /// </summary>
        class IdCollector : IItemProcessor
        {
            readonly System.Collections.Generic.List<long> _ids;

            public IdCollector(System.Collections.Generic.List<long> ids)
            {
                _ids = ids;
            }

            public void Process(INWLItem inwlItem)
            {
                _ids.Add(inwlItem.Id);
            }

            public bool Finished
            {
                get { return false; }
            }
        }

        [Fact]
        public void FindAndReplaceGoThroughTheElementPositions()
        {
            POUObject pou = CreatePOU(FBDFactory, "PROGRAM P\n");
            var nwl = (NWLImplementationObject)pou.Implementation;
            nwl.GetNetwork(0).Title = "Start motor";
            var second = new Network();
            second.AppendTree(Assign("motor", new BoxTreeBox { BoxType = "AND" }, "start", "ready"));
            nwl.AppendNetwork(second);

            // Single fails unless exactly one block has the text; PositionIds[0] is that operand's
            // element id.
            SearchableTextBlock block = nwl.GetSearchableTextBlocks().Single(b => b.Text == "ready");
            // CombinePosition joins an element id with an offset into its text, here 0.
            long position = PositionHelper.CombinePosition(block.PositionIds[0], 0);
            // Networks count from 1 in the text, so the second network reads Network 2.
            Assert.Equal("Network 2 / " + Strings.NWLOperand + " 'ready'", nwl.GetPositionText(position));
            // Three characters from offset 1 of "ready" become "EAD": "rEADy".
            nwl.Replace(PositionHelper.CombinePosition(block.PositionIds[0], 1), 3, "EAD");
            int length = 0;
            // From offset 0 with false, the whole operand comes back and length is set to its 5
            // characters.
            Assert.Equal("rEADy", nwl.GetContentString(ref position, ref length, false));
            Assert.Equal(5, length);

            SearchableTextBlock title = nwl.GetSearchableTextBlocks().Single(b => b.Text == "Start motor");
            // Offset 6 skips "Start " and lands on the m, so with true the call returns the word
            // motor.
            long titlePosition = PositionHelper.CombinePosition(title.PositionIds[0], 6);
            length = 0;
            Assert.Equal("motor", nwl.GetContentString(ref titlePosition, ref length, true));
            // An element id that no item of this object has gives the text Unknown Position.
            Assert.Equal("Unknown Position", nwl.GetPositionText(PositionHelper.CombinePosition(0xFFFFFF, 0)));
        }

        [Fact]
        public void TheMessageCategoryAndTheRefactoringSupportAreCreatedByTheirTypeGuids()
        {
            var category = (IMessageCategory)ComponentManager.Singleton.CreateInstance(new Guid("{207897CA-D9E6-4537-9118-DF228A267919}"));
            Assert.Equal(Strings.NWLAutoFormatCorrectionMessageCategory, category.Text);

            var support = (IAdditionalCrossReferenceProvider)ComponentManager.Singleton.CreateInstance(new Guid("{CE2B6CB2-0271-4982-A4E6-47A4DABF572B}"));
            POUObject pou = CreatePOU(FBDFactory, "PROGRAM P\n");
            // The box declares pin IN1, and Assign gives it an operand with an empty expression.
            var call = new BoxTreeBox { BoxType = "FB1", CallType = Operator.FB_Call };
            call.InputParams.AppendParam("IN1", "INT");
            ((NWLImplementationObject)pou.Implementation).GetNetwork(0).AppendTree(Assign("x", call, ""));
            using (var project = new TestProject())
            {
                SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), pou, "P", -1);
                // The test project must be the engine's primary project before the provider is
                // asked.
                Assert.Same(project.Project, SystemInstances.Engine.Projects.PrimaryProject);
                // The walk finds the unconnected input; without the compiler there is no signature
                // that declares it, so no cross reference comes of it.
                Assert.Empty(support.GetAdditionalCrossReferences("IN1", Guid.Empty, CrossRefSearchType.All, CrossRefOccurence.Declaration, CrossReferenceMatchType.Declaration));
            }
        }
            /// <summary>
        /// A POU whose first network is FBD (x := fb1(IN1 := a, IN2 := b), the box a call of a
        /// function block) and whose second is IL (LD a / ST x / CAL fb( IN1 := a, IN2 := b)).
        /// </summary>
        static NWLImplementationObject CallsInFBDAndIL(TestProject project, out BoxTreeBox box, out Network il)
        {
            POUObject pou = CreatePOU(FBDFactory, "PROGRAM P\n");
            var call = new BoxTreeBox { BoxType = "FB1", CallType = Operator.FB_Call };
            call.InputParams.AppendParam("IN1", "BOOL");
            call.InputParams.AppendParam("IN2", "BOOL");
            var body = (NWLImplementationObject)pou.Implementation;
            // Pins IN1 and IN2 are declared first, then Assign appends operands a and b, so pin i
            // and input i belong together.
            body.GetNetwork(0).AppendTree(Assign("x", call, "a", "b"));
            var lines = new Network();
            lines.ActivateIL(Guid.Empty);
            foreach (string[] line in new[] { new[] { "LD", "", "a", "" }, new[] { "ST", "", "x", "" }, new[] { "CAL", "", "fb", "(" },
                new[] { "IN1", ":=", "a", "," }, new[] { "IN2", ":=", "b", ")" } })
            {
                var statement = new ILStatement { Operator = line[0], PreFix = line[1], PostFix = line[3] };
                statement.Operand.OperandExpr = line[2];
                lines.AppendILLine(statement);
            }
            body.AppendNetwork(lines);
            Guid guid = SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), pou, "P", -1);
            // box and il are taken from the POU fetched for modification, so the assertions look
            // at the object Refactor gets.
            var nwl = (NWLImplementationObject)((POUObject)SystemInstances.ObjectMgr.GetObjectToModify(project.Handle, guid).Object).Implementation;
            box = (BoxTreeBox)((IBoxTreeAssign)nwl.GetNetwork(0).GetTree(0)).RValue;
            il = (Network)nwl.GetNetwork(1);
            return nwl;
        }

        static string Input(IBoxTreeBox box, int i)
        {
            return ((IBoxTreeOperand)box.InputItemList[i]).Operand.OperandExpr;
        }

        static string ILLines(INetworkWithIL il)
        {
            // Parts are joined by spaces, double spaces halved and the ends trimmed: LD, empty, a,
            // empty gives "LD  a ", then "LD a".
            return string.Join(" / ", Enumerable.Range(0, il.ILLineCount).Select(i => il.GetILLine(i))
                .Select(l => (l.Operator + " " + l.PreFix + " " + l.Operand.OperandExpr + " " + l.PostFix).Replace("  ", " ").Trim()));
        }

        /// <summary>The refactoring service hands the cross references to the network list (its Perform).</summary>
        static bool Refactor(NWLImplementationObject nwl, Refs refs)
        {
            var service = ComponentManager.Singleton.GetSystemInstance<IRefactoringService>();
            // The result is asserted true where a reference changes the object, and false where
            // the referenced operand x doesn't hold the old name a.
            return service.Helper.PerformRefactoringForEmbeddedObjects(new RefactoringExecutionPerformerEventArgs(), refs, new IEmbeddedObject[] { nwl });
        }

        static IVariable Var(string name, VarFlag flag)
        {
            // HasFlag tests its argument's bits against flag, so it is true for any argument
            // sharing a bit with it.
            return Fake.Of<IVariable>("OrgName", name, "HasFlag", (Func<object[], object>)(a => ((VarFlag)a[0] & flag) != 0));
        }

        [Fact]
        public void ARenameReachesOperandsBoxPinsAndTheParameterLinesOfAnILCall()
        {
            BoxTreeBox box;
            Network il;
            using (var project = new TestProject())
            {
                NWLImplementationObject nwl = CallsInFBDAndIL(project, out box, out il);
                var a = Fake.Of<IRefactoringRenameOperation>("OldName", "a", "NewName", "start");
                var in1 = Fake.Of<IRefactoringRenameOperation>("OldName", "IN1", "NewName", "IN");
                // Lengths 1 and 3 match the old names a and IN1; IN1 is referenced at the box and
                // at the CAL line's operand.
                var refs = new Refs()
                    .Add(((IBoxTreeOperand)box.InputItemList[0]).Operand.Id, 0, 1, a)
                    .Add(((IBoxTreeOperand)box.InputItemList[1]).Operand.Id, 0, 1, a)   // "b" there: no change
                    .Add(il.GetILLine(0).Operand.Id, 0, 1, a)
                    .Add(box.Id, 0, 3, in1)
                    .Add(il.GetILLine(2).Operand.Id, 0, 3, in1);

                Assert.True(Refactor(nwl, refs));
                // Only input 0 changes; input 1 holds b, not a.
                Assert.Equal(new[] { "start", "b" }, new[] { Input(box, 0), Input(box, 1) });
                // The rename at the box changes its pin: IN1 becomes IN, IN2 stays.
                Assert.Equal(new[] { "IN", "IN2" }, box.InputParams.Names);
                // At the CAL line the rename reaches the parameter line IN1 := a: its name becomes
                // IN, while its a stays, having no reference of its own.
                Assert.Equal("LD start / ST x / CAL fb ( / IN := a , / IN2 := b )", ILLines(il));
                Assert.False(Refactor(nwl, new Refs().Add(il.GetILLine(1).Operand.Id, 0, 1, a)));
            }
        }

        [Fact]
        public void AReorderOfInputsReordersBoxPinsAndTheParameterLinesOfAnILCall()
        {
            BoxTreeBox box;
            Network il;
            using (var project = new TestProject())
            {
                NWLImplementationObject nwl = CallsInFBDAndIL(project, out box, out il);
                var reorder = Fake.Of<IRefactoringReorderVariablesOperation>("NewOrder",
                    new System.Collections.Generic.List<IVariable> { Var("IN2", VarFlag.Input), Var("IN1", VarFlag.Input) });

                // Length 3 at the box, 2 at the CAL line's operand fb.
                Assert.True(Refactor(nwl, new Refs().Add(box.Id, 0, 3, reorder).Add(il.GetILLine(2).Operand.Id, 0, 2, reorder)));
                Assert.Equal(new[] { "IN2", "IN1" }, box.InputParams.Names);
                // Operands move with their pins, so b now feeds input 0.
                Assert.Equal(new[] { "b", "a" }, new[] { Input(box, 0), Input(box, 1) });
                // The parameter lines swap but punctuation keeps its place: the first still ends
                // with a comma, the last with ).
                Assert.Equal("LD a / ST x / CAL fb ( / IN2 := b , / IN1 := a )", ILLines(il));
                Assert.Contains("fb(IN2 := b, IN1 := a);", nwl.GetImplementationSnippet());
            }
        }

        [Fact]
        public void RemovingAnInputTakesItsPinAndItsParameterLineOut()
        {
            BoxTreeBox box;
            Network il;
            using (var project = new TestProject())
            {
                NWLImplementationObject nwl = CallsInFBDAndIL(project, out box, out il);
                var remove = Fake.Of<IRefactoringRemoveVariableOperation>("Name", "IN1", "Variable", Var("IN1", VarFlag.Input));

                Assert.True(Refactor(nwl, new Refs().Add(box.Id, 0, 3, remove).Add(il.GetILLine(2).Operand.Id, 0, 2, remove)));
                Assert.Equal(new[] { "IN2" }, box.InputParams.Names);
                Assert.Equal(new[] { "b" }, box.InputItemList.Select(t => ((IBoxTreeOperand)t).Operand.OperandExpr));
                // The line IN1 := a , is gone and IN2 := b ) closes the call.
                Assert.Equal("LD a / ST x / CAL fb ( / IN2 := b )", ILLines(il));
            }
        }

        [Fact]
        public void RemovingAnInOutOrTheClosingInputOfAnILCallChangesOnlyItsOwnLine()
        {
            BoxTreeBox box;
            Network il;
            using (var project = new TestProject())
            {
                NWLImplementationObject nwl = CallsInFBDAndIL(project, out box, out il);
                var inOut = Fake.Of<IRefactoringRemoveVariableOperation>("Name", "IN1", "Variable", Var("IN1", VarFlag.InOut));
                Assert.True(Refactor(nwl, new Refs().Add(il.GetILLine(2).Operand.Id, 0, 2, inOut)));
                // For an in-out variable the line stays: its name becomes _REFACTOR_, operand and
                // comma kept.
                Assert.Equal("LD a / ST x / CAL fb ( / _REFACTOR_ := a , / IN2 := b )", ILLines(il));
                var input = Fake.Of<IRefactoringRemoveVariableOperation>("Name", "IN2", "Variable", Var("IN2", VarFlag.Input));
                Assert.True(Refactor(nwl, new Refs().Add(il.GetILLine(2).Operand.Id, 0, 2, input)));
                // IN2 closes the call; removing it empties its line down to the ), and the
                // _REFACTOR_ line stays as it was.
                Assert.Equal("LD a / ST x / CAL fb ( / _REFACTOR_ := a , / )", ILLines(il));
            }
        }

        [Fact]
        public void AVariableAddedAtAnILCallWithAnOperandGetsANewLineWhoseOperandHasAnId()
        {
            BoxTreeBox box;
            Network il;
            using (var project = new TestProject())
            {
                NWLImplementationObject nwl = CallsInFBDAndIL(project, out box, out il);
                var add = Fake.Of<IRefactoringAddVariableOperation>("Name", "IN3", "CallParameterMode", AddCallParameterMode.DefaultValue, "DefaultParameterValue", "c");

                // This reference uses the CAL line's own Id, not its operand's.
                Assert.True(Refactor(nwl, new Refs().Add(il.GetILLine(2).Id, 0, 3, add)));
                // A new line holding only c lands right after the CAL line, before IN1 := a.
                Assert.Equal("LD a / ST x / CAL fb ( / c / IN1 := a , / IN2 := b )", ILLines(il));
                Assert.NotEqual(-1, il.GetILLine(3).Operand.Id);
            }
        }

        /// <summary>The cross references of a refactoring, each with its operation (the platform's collection).</summary>
        class Refs : ICrossRefCollection
        {
            /// <summary>
            /// Pairs of node and operation in the order added, duplicates allowed.
            /// </summary>
            readonly System.Collections.Generic.List<Tuple<ICrossReferenceNode, IRefactoringOperation>> _nodes = new System.Collections.Generic.List<Tuple<ICrossReferenceNode, IRefactoringOperation>>();

            /// <summary>
            /// Builds a node for the element id, offset and length as a read access in code, and
            /// returns this so calls chain.
            /// </summary>
            public Refs Add(long nPosition, short nOffset, short nLength, IRefactoringOperation operation)
            {
                var position = new SourcePosition(0, Guid.Empty, nPosition, nOffset, nLength);
                var node = new CrossReferenceNode("", new AccessInfo(position, AccessFlag.Read, Guid.Empty, Guid.Empty), null, null, CrossRefOccurence.Code, CrossReferenceMatchType.Identifier);
                _nodes.Add(Tuple.Create((ICrossReferenceNode)node, operation));
                return this;
            }

            public IRefactoringOperation GetOperationFor(ICrossReferenceNode crossReference)
            {
                // Found by reference, since == on interface types compares references; a node not
                // added here makes First throw InvalidOperationException.
                return _nodes.First(n => n.Item1 == crossReference).Item2;
            }

            public IRefactoringOperation this[ICrossReferenceNode cr]
            {
                get { return GetOperationFor(cr); }
            }

            public System.Collections.Generic.IDictionary<long, ICrossRefCollection> SplitByPositionId()
            {
                // Groups the pairs by the node's Position, each group in a new Refs; references
                // with the same position id share one collection, in their order.
                return _nodes.GroupBy(n => n.Item1.Position).ToDictionary(g => g.Key, g => (ICrossRefCollection)new Refs().AddAll(g));
            }

            public ICrossRefCollection GetUnion(ICrossRefCollection other)
            {
                // This collection's pairs first, then the other's nodes each with the other's
                // operation; a node held by both appears twice.
                return new Refs().AddAll(_nodes).AddAll(other.Select(n => Tuple.Create(n, other.GetOperationFor(n))));
            }

            Refs AddAll(System.Collections.Generic.IEnumerable<Tuple<ICrossReferenceNode, IRefactoringOperation>> nodes)
            {
                _nodes.AddRange(nodes);
                return this;
            }

            public System.Collections.Generic.IEnumerator<ICrossReferenceNode> GetEnumerator()
            {
                // Enumerates only the nodes, in the order added.
                return _nodes.Select(n => n.Item1).GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
