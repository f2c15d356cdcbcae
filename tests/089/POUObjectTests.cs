/*
 * Checks the POU object: a factory-built POU keeps its declaration, body, level and owner links
 * through a save and reopen, and a clone is independent of its source. The registered comparer and
 * localization factory handle POUs, and the static name checks accept identifiers and dotted
 * paths. CreatePOU is the shared builder, and the property tests use it too.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace Tests.P089
{
    /// <summary>
    /// xUnit does not run classes of the same collection in parallel, so tests that share the
    /// engine's object manager stay apart.
    /// </summary>
    [Collection("Projects of the engine")]
    public class POUObjectTests
    {
        /// <summary>
        /// Passes the declaration as the fourth factory argument and the level, as its integer
        /// value, as the fifth; the tests read both back from Interface and Level.
        /// </summary>
        internal static POUObject CreatePOU(string declaration, POULevel level)
        {
            var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(POUObjectFactoryTests.POUFactory);
            return (POUObject)factory.Create(new[] { Guid.Empty.ToString(), POUObjectFactoryTests.STFactory.ToString(), "", declaration, ((int)level).ToString() });
        }

        [Fact]
        public void APOUFromTheFactoryIsSavedWithItsProjectAndReadBack()
        {
            const string declaration = "FUNCTION_BLOCK FB1\nVAR_INPUT\n\tx : INT;\nEND_VAR\n";
            // The level is given apart from the text, so a FUNCTION_BLOCK declaration can carry
            // POULevel.Program, and the reopened object must still report it.
            POUObject pou = CreatePOU(declaration, POULevel.Program);
            Assert.Equal(declaration, ((ITextVarDeclObject)pou.Interface).TextDocument.Text);
            Assert.Same(pou, pou.Implementation.OwnerObject);
            ((ISTImplementationObject)pou.Implementation).TextDocument.Text = "x := x + 1;";

            using (var project = new TestProject())
            {
                IObjectManager objects = SystemInstances.ObjectMgr;
                Guid guid = objects.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), pou, "FB1", -1);
                project.SaveAndReopen();

                IMetaObject read = objects.GetObjectToRead(project.Handle, guid);
                Assert.Equal("FB1", read.Name);
                var readPOU = (POUObject)read.Object;
                Assert.Equal(declaration, ((ITextVarDeclObject)readPOU.Interface).TextDocument.Text);
                Assert.Equal("x := x + 1;", ((ISTImplementationObject)readPOU.Implementation).TextDocument.Text);
                Assert.Equal(POULevel.Program, readPOU.Level);
                // After reopening, the owner link points at the object that was read back, not at
                // pou.
                Assert.Same(readPOU, readPOU.Interface.OwnerObject);
            }
        }

        [Fact]
        public void ACopyHasItsOwnDeclarationAndBody()
        {
            POUObject pou = CreatePOU("PROGRAM P\n", POULevel.Local);
            var copy = (POUObject)pou.Clone();
            ((ITextVarDeclObject)copy.Interface).TextDocument.Text = "PROGRAM Q\n";
            Assert.Equal("PROGRAM P\n", ((ITextVarDeclObject)pou.Interface).TextDocument.Text);
            // Cloning copies the declaration and the body and points the copy's body at the copy,
            // so editing the copy's declaration leaves the source's text unchanged.
            Assert.NotSame(pou.Implementation, copy.Implementation);
            Assert.Same(copy, copy.Implementation.OwnerObject);
            Assert.Equal(POULevel.Local, copy.Level);
        }

        [Fact]
        public void TheComparerTellsPOUsApartByTheirTexts()
        {
            var comparer = (IObjectComparer)ComponentManager.Singleton.CreateInstance(new Guid("{9F0012A7-22EC-46db-9195-4510C127B700}"));
            // The embedded types must come in the order declaration, then implementation; the same
            // two types in reverse order are refused.
            Assert.True(comparer.AcceptsObjectType(typeof(POUObject), new[] { typeof(IVarDeclObject), typeof(IImplementationObject) }));
            Assert.False(comparer.AcceptsObjectType(typeof(POUObject), new[] { typeof(IImplementationObject), typeof(IVarDeclObject) }));

            POUObject left = CreatePOU("PROGRAM P\nVAR x:INT; END_VAR\n", POULevel.Program);
            POUObject right = CreatePOU("PROGRAM P\nVAR x : INT;  (* counter *) END_VAR\n", POULevel.Program);
            // The two declarations differ only in spacing and a comment. With the second flag
            // false they count as different, and with it true as equal. A changed body then makes
            // them differ again, so the bodies are compared too.
            Assert.False(comparer.CheckEquality(left, right, true, false, true));
            Assert.True(comparer.CheckEquality(left, right, true, true, true));
            ((ISTImplementationObject)right.Implementation).TextDocument.Text = "x := 1;";
            Assert.False(comparer.CheckEquality(left, right, true, true, true));
        }

        [Fact]
        public void LocalizationCollectsNothingWithoutALocalizationManager()
        {
            var factory = (ILocalizationFactory)ComponentManager.Singleton.CreateInstance(new Guid("{7DA9A1EA-1E34-4ECD-BF70-AAA32D8B4680}"));
            Assert.True(factory.AcceptsObjectType(typeof(POUObjectCheckFunction)));
            Assert.False(factory.AcceptsObjectType(typeof(string)));
            // Given null as its second argument, the factory returns an empty collection for a
            // POU.
            Assert.Empty(factory.GetLocalizableTexts(CreatePOU("PROGRAM P\n", POULevel.Local), null));
        }

        [Fact]
        public void NamesAreIdentifiersAndExtendsAndImplementsArePathsOfThem()
        {
            Assert.True(POUObject.CheckIdentifier("_Fb1"));
            // A leading digit, an inner space and the empty string all fail the check.
            Assert.False(POUObject.CheckIdentifier("1Fb") || POUObject.CheckIdentifier("F b") || POUObject.CheckIdentifier(""));
            Assert.True(POUObject.CheckIdentifierPathComponents("Lib.Base"));
            // An empty component between two dots fails the path check.
            Assert.False(POUObject.CheckIdentifierPathComponents("Lib..Base"));
            Assert.True(POUObject.CheckIdentifierPathList("I1, Lib.I2"));
            // Spaces after a comma are allowed, but an empty entry between commas is not.
            Assert.False(POUObject.CheckIdentifierPathList("I1,,I2"));
        }
    }
}
