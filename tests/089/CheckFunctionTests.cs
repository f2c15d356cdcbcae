/*
 * Tests the factory that creates check functions and the relationship check that stops an
 * application from holding two check functions of the same kind. The factory test builds a real
 * project with an application and POUs that carry check attributes. It reads the factory's private
 * wizard checkboxes by reflection, ticks division, and then creates and adds the functions. The
 * relationship test does not use a project: it installs a fake language model whose signatures
 * answer only for the attributes given.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace Tests.P089
{
    [Collection("Projects of the engine")]
    public class CheckFunctionTests
    {
        /// <summary>
        /// Only gives a lambda the static type Func&lt;object[], object&gt;, so Fake.Of runs it
        /// with each call's arguments instead of returning the lambda as a constant.
        /// </summary>
        static Func<object[], object> F(Func<object[], object> f) { return f; }

        /// <summary>
        /// A language model whose context of the application holds one signature per attribute.
        /// </summary>
        static Bag LanguageModel(Guid application, params string[] attributes)
        {
            // Each fake signature answers HasAttribute with true only for its own attribute
            // string.
            var signatures = attributes.Select(a => Fake.Of<ISignature>("HasAttribute", F(x => (string)x[0] == a))).ToArray();
            var context = Fake.Of<IPreCompileContext>("AllSignatures", signatures);
            // The precompile context is returned only for the given application guid; any other
            // guid gets null.
            var languageModel = Fake.Of<ILanguageModelManager21>("GetPrecompileContext", F(x => (Guid)x[0] == application ? context : null));
            // The fake manager is installed as APEnvironment's LanguageModelMgrProvider, and the
            // caller's using block disposes the returned Bag.
            return Bag.Set(typeof(PELTELOR.ElreVia.POUObject.APEnvironment), "LanguageModelMgrProvider",
                Fake.Of<ISharedSingleInstanceProvider<ILanguageModelManager21>>("Value", languageModel));
        }

        static IObject Application(Guid application)
        {
            // The Type argument adds IObject to the fake, so the cast to IObject succeeds; its
            // meta object reports the application guid that the language model context is keyed
            // on.
            return (IObject)Fake.Of<IApplicationObject>(typeof(IObject), "MetaObject", Fake.Of<IMetaObject>("ObjectGuid", application));
        }

        [Fact]
        public void TheFactoryCreatesTheMissingCheckFunctionsOfTheTickedKindInST()
        {
            var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(new Guid("{D4955C6E-C670-4d2e-8BDB-DD1CC034A9E4}"));
            using (var project = new TestProject())
            {
                // The application holds the 32-bit integer division check and the bounds check already.
                Guid application = project.AddApplication();
                project.AddPOU(application, "CheckDivDInt", "{attribute 'check_div_int32'}\nFUNCTION CheckDivDInt : DINT\nVAR_INPUT\n\tdivisor : DINT;\nEND_VAR\n", "");
                Guid bounds = project.AddPOU(application, "CheckBounds", "{attribute 'check_bounds'}\nFUNCTION CheckBounds : DINT\n", "");
                IObject parent = SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, application).Object;
                Assert.True(factory.AcceptsParentObject(parent));
                // An application is accepted as the parent and a POU is not.
                Assert.False(factory.AcceptsParentObject(SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, bounds).Object));

                // The wizard page and its checkboxes are private fields, so they are read by
                // reflection.
                object page = factory.GetType().GetField("_wizardPage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(factory);
                var boundsBox = (CheckBox)page.GetType().GetField("_cbBoundChecks", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
                var division = (CheckBox)page.GetType().GetField("_cbDivisionChecks", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
                // The bounds checkbox is disabled because the application already has a function
                // with the bounds attribute.
                Assert.False(boundsBox.Enabled);
                division.Checked = true;

                // The 32-bit integer division check exists already, so the 64-bit one comes first; the others follow it.
                var function = (POUObjectCheckFunction)factory.Create();
                // With the 32-bit division check present, Create returns the 64-bit one; the
                // remaining division checks are left for ObjectCreated.
                Assert.Equal(CheckFunctionSelection.CheckDivLInt, function.KindOfCheckFunction);
                Assert.Contains("FUNCTION CheckDivLInt : LINT", ((ITextVarDeclObject)function.Interface).TextDocument.Text);
                Assert.Contains("CheckDivLInt:=divisor", ((ISTImplementationObject)function.Implementation).TextDocument.Text);
                Guid created = SystemInstances.ObjectMgr.AddObject(project.Handle, application, Guid.NewGuid(), function, "CheckDivLInt", -1);
                // ObjectCreated adds the other ticked division checks after the one just added,
                // which gives the order of sub-objects checked below.
                factory.ObjectCreated(project.Handle, created);
                Assert.Equal(new[] { "CheckDivDInt", "CheckBounds", "CheckDivLInt", "CheckDivReal", "CheckDivLReal" },
                    SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, application).SubObjectGuids.Select(g => SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, g).Name));
            }
        }

        [Fact]
        public void AnApplicationRefusesASecondCheckFunctionOfAKind()
        {
            Guid application = Guid.NewGuid();
            var checker = (IObjectRelationshipCheckProvider)ComponentManager.Singleton.CreateInstance(new Guid("{467144BE-DB0E-4A2A-AD55-CFBB61C7286B}"));
            var function = new POUObjectCheckFunction { KindOfCheckFunction = CheckFunctionSelection.CheckRangeSigned };
            bool handled, acceptable;
            using (LanguageModel(application, CompileAttributes.ATTRIBUTE_CHECK_RANGE_SIGNED))
            {
                // The signed range attribute is already present in the application, so the check
                // handles the request and refuses the parent.
                checker.CheckParentObjectAcceptance(0, function, Application(application), out handled, out acceptable);
                Assert.True(handled);
                Assert.False(acceptable);

                function.KindOfCheckFunction = CheckFunctionSelection.CheckRangeUnsigned;
                // No signature carries the unsigned range attribute, so the check leaves the
                // decision alone: handled is false and acceptable is true.
                checker.CheckParentObjectAcceptance(0, function, Application(application), out handled, out acceptable);
                Assert.False(handled);
                Assert.True(acceptable);
            }
        }
    }
}
