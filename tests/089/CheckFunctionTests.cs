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
        static Func<object[], object> F(Func<object[], object> f) { return f; }

        /// <summary>
        /// A language model whose context of the application holds one signature per attribute.
        /// </summary>
        static Bag LanguageModel(Guid application, params string[] attributes)
        {
            var signatures = attributes.Select(a => Fake.Of<ISignature>("HasAttribute", F(x => (string)x[0] == a))).ToArray();
            var context = Fake.Of<IPreCompileContext>("AllSignatures", signatures);
            var languageModel = Fake.Of<ILanguageModelManager21>("GetPrecompileContext", F(x => (Guid)x[0] == application ? context : null));
            return Bag.Set(typeof(PELTELOR.ElreVia.POUObject.APEnvironment), "LanguageModelMgrProvider",
                Fake.Of<ISharedSingleInstanceProvider<ILanguageModelManager21>>("Value", languageModel));
        }

        static IObject Application(Guid application)
        {
            return (IObject)Fake.Of<IApplicationObject>(typeof(IObject), "MetaObject", Fake.Of<IMetaObject>("ObjectGuid", application));
        }

        [Fact]
        public void TheFactoryCreatesTheMissingCheckFunctionsOfTheTickedKindInST()
        {
            Guid application = Guid.NewGuid();
            var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(new Guid("{D4955C6E-C670-4d2e-8BDB-DD1CC034A9E4}"));
            using (LanguageModel(application, CompileAttributes.ATTRIBUTE_CHECK_DIV_INT32, CompileAttributes.ATTRIBUTE_CHECK_BOUNDS))
            {
                Assert.True(factory.AcceptsParentObject(Application(application)));
                Assert.False(factory.AcceptsParentObject(Fake.Of<IObject>()));

                object page = factory.GetType().GetField("_wizardPage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(factory);
                var bounds = (CheckBox)page.GetType().GetField("_cbBoundChecks", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
                var division = (CheckBox)page.GetType().GetField("_cbDivisionChecks", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
                Assert.False(bounds.Enabled);
                division.Checked = true;

                // The 32-bit integer division check exists already, so the 64-bit one comes first.
                var function = (POUObjectCheckFunction)factory.Create();
                Assert.Equal(CheckFunctionSelection.CheckDivLInt, function.KindOfCheckFunction);
                Assert.Contains("FUNCTION CheckDivLInt : LINT", ((ITextVarDeclObject)function.Interface).TextDocument.Text);
                Assert.Contains("CheckDivLInt:=divisor", ((ISTImplementationObject)function.Implementation).TextDocument.Text);
                Assert.True(function.AcceptsParentObject(Application(application)));
                Assert.False(function.AcceptsParentObject(Fake.Of<IObject>()));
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
                checker.CheckParentObjectAcceptance(0, function, Application(application), out handled, out acceptable);
                Assert.True(handled);
                Assert.False(acceptable);

                function.KindOfCheckFunction = CheckFunctionSelection.CheckRangeUnsigned;
                checker.CheckParentObjectAcceptance(0, function, Application(application), out handled, out acceptable);
                Assert.False(handled);
                Assert.True(acceptable);
            }
        }
    }
}
