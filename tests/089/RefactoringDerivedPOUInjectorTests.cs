/*
 * Drives the derived-POU refactoring injector with services built by Fake.Of and checks which
 * removals and additions of variables it appends when a function block changes. Run installs the
 * services on POUObject.APEnvironment and lets the injector extend the operation list. It returns
 * that list with the given operations first and the appended ones after them. Var and Sig build
 * the variables and signatures that the injector inspects by name, flag and POU type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace Tests.P089
{
    [Collection("Projects of the engine")]
    public class RefactoringDerivedPOUInjectorTests
    {
        static readonly Guid InjectorGuid = new Guid("{e25808b4-113d-42d5-9880-6b73a95e9b88}");

        /// <summary>
        /// Returns its argument unchanged, so a lambda gets the Func&lt;object[], object&gt; type
        /// that Fake.Of takes as a member's behaviour; a holds the call's arguments.
        /// </summary>
        static Func<object[], object> F(Func<object[], object> f) { return f; }

        /// <summary>
        /// Runs the injector as the refactoring service does, with the given related signatures of
        /// the function block <paramref name="fb"/>.
        /// </summary>
        static List<IRefactoringOperation> Run(ISignature fb, IRelatedSignature[] related, params IRefactoringOperation[] operations)
        {
            // Related signatures come back only when the injector asks for fb with exactly the
            // derived-block and related-interface flags together. Any other request gets an empty
            // array, so a different flag set would leave the tests without related blocks.
            var crossReferences = Fake.Of<ICrossReferenceService>("GetRelatedSignatures",
                F(a => a[0] == fb && (SignatureRelationFlags)a[1] == (SignatureRelationFlags.DerivedFunctionBlock | SignatureRelationFlags.RelatedInterface)
                    ? related : new IRelatedSignature[0]));
            // The created operations just carry their arguments back, so the tests can check which
            // signature and which variable or declaration the injector passed.
            var factories = Fake.Of<IRefactoringFactories3>(
                "CreateRemoveVariableOperation", F(a => Fake.Of<IRefactoringRemoveVariableOperation>("Signature", a[0], "Variable", a[1])),
                "CreateAddVariableOperation", F(a => Fake.Of<IRefactoringAddVariableOperation>("Signature", a[0], "VariableDeclaration", a[1])));
            var service = Fake.Of<IRefactoringService>("Factories", factories);
            var args = new RefactoringCollectDependingRefactoringsEventArgs(operations);
            using (Bag.Set(typeof(PELTELOR.ElreVia.POUObject.APEnvironment), "CrossReferenceServiceProvider", Fake.Of<ISharedSingleInstanceProvider<ICrossReferenceService>>("Value", crossReferences)))
            using (Bag.Set(typeof(PELTELOR.ElreVia.POUObject.APEnvironment), "RefactoringServiceProvider", Fake.Of<ISharedSingleInstanceProvider<IRefactoringService>>("Value", service)))
            {
                var injector = (IProvideDependentRefactorings)ComponentManager.Singleton.CreateInstance(InjectorGuid);
                injector.ProvideDependentRefactorings(args);
            }
            return args.Operation.ToList();
        }

        static IVariable Var(string name, VarFlag flag = VarFlag.Local)
        {
            // HasFlag is true for exactly one flag, so an input variable is not also local.
            return Fake.Of<IVariable>("Name", name, "HasFlag", F(a => (VarFlag)a[0] == flag));
        }

        static ISignature Sig(Operator pouType, params IVariable[] variables)
        {
            // Item looks a variable up by name and yields null when the signature has none, which
            // is how a related block counts as lacking the variable.
            return Fake.Of<ISignature>("POUType", pouType, "Item", F(a => variables.FirstOrDefault(v => v.Name == (string)a[0])));
        }

        static IRelatedSignature Related(ISignature signature)
        {
            return Fake.Of<IRelatedSignature>("Signature", signature, "Reason", "derived");
        }

        [Fact]
        public void RemovingAnInputOfAFunctionBlockRemovesItFromTheRelatedBlocksThatDeclareIt()
        {
            // derivedX is local in the derived block, yet its removal still follows, so only the
            // flag of the removed variable in fb decides whether the change spreads.
            IVariable x = Var("x", VarFlag.Input), tmp = Var("tmp"), derivedX = Var("x");
            ISignature fb = Sig(Operator.FunctionBlock, x, tmp), derived = Sig(Operator.FunctionBlock, derivedX), other = Sig(Operator.FunctionBlock);

            var removeX = Fake.Of<IRefactoringRemoveVariableOperation>("Signature", fb, "Variable", x);
            var removeTmp = Fake.Of<IRefactoringRemoveVariableOperation>("Signature", fb, "Variable", tmp);
            var ops = Run(fb, new[] { Related(derived), Related(other) }, removeX, removeTmp);

            // A local variable does not spread, a block without the variable gets nothing.
            Assert.Equal(3, ops.Count);
            // The appended operation comes third, after the two given ones, and names the derived
            // block and that block's own variable object rather than x.
            var added = (IRefactoringRemoveVariableOperation)ops[2];
            Assert.Same(derived, added.Signature);
            Assert.Same(derivedX, added.Variable);
        }

        [Fact]
        public void OnlyFunctionBlocksSpreadAndAVariableIsRemovedOnce()
        {
            IVariable x = Var("x", VarFlag.Output), derivedX = Var("x");
            ISignature function = Sig(Operator.Function, x), derived = Sig(Operator.FunctionBlock, derivedX);
            // For a Function the list keeps only the given removal, although the derived block
            // declares x, so only function blocks pass changes on.
            Assert.Single(Run(function, new[] { Related(derived) }, Fake.Of<IRefactoringRemoveVariableOperation>("Signature", function, "Variable", x)));

            ISignature fb = Sig(Operator.FunctionBlock, x);
            // A removal of derivedX from the derived block is already in the list, so the injector
            // adds none and the count stays at two.
            var ops = Run(fb, new[] { Related(derived) },
                Fake.Of<IRefactoringRemoveVariableOperation>("Signature", fb, "Variable", x),
                Fake.Of<IRefactoringRemoveVariableOperation>("Signature", derived, "Variable", derivedX));
            Assert.Equal(2, ops.Count);
        }

        [Fact]
        public void AddingAnInputAddsItToTheRelatedBlocksThatLackTheName()
        {
            IVariable y = Var("y");
            ISignature fb = Sig(Operator.FunctionBlock), lacking = Sig(Operator.FunctionBlock), having = Sig(Operator.FunctionBlock, y);
            var declaration = Fake.Of<IVarDeclaration>("Scope", VarDeclarationScope.Input);
            // The name "y" is what the injector looks up in each related block.
            var add = Fake.Of<IRefactoringAddVariableOperation>("Signature", fb, "Name", "y", "VariableDeclaration", declaration);

            var ops = Run(fb, new[] { Related(lacking), Related(having) }, add);
            Assert.Equal(2, ops.Count);
            // having already declares y and is skipped; lacking gets an add operation that reuses
            // the same declaration object.
            Assert.Same(lacking, ((IRefactoringAddVariableOperation)ops[1]).Signature);
            Assert.Same(declaration, ((IRefactoringAddVariableOperation)ops[1]).VariableDeclaration);

            var local = Fake.Of<IRefactoringAddVariableOperation>("Signature", fb, "Name", "y", "VariableDeclaration", Fake.Of<IVarDeclaration>("Scope", VarDeclarationScope.Local));
            // A declaration with local scope does not spread, so only the given operation remains.
            Assert.Single(Run(fb, new[] { Related(lacking) }, local));
        }
    }
}
