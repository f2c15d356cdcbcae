/*
 * Runs the derived-method refactoring injector on a property rename and checks that only a related
 * unit whose getter has the same name and is marked as a property gets its own rename. Accessor
 * builds getter signatures whose Name is the upper-case OrgName. The services built with Fake.Of
 * are installed on PropertyObject.APEnvironment while the injector runs.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using Tests.P089;
using Xunit;

namespace Tests.P091
{
    [Collection("Projects of the engine")]
    public class RefactoringDerivedMethodInjectorTests
    {
        static Func<object[], object> F(Func<object[], object> f) { return f; }

        static ISignature Accessor(string orgName, Guid parent, bool bProperty = true)
        {
            // HasAttribute is true only for "property", and only when bProperty is set.
            return Fake.Of<ISignature>("Name", orgName.ToUpperInvariant(), "OrgName", orgName, "ParentObjectGuid", parent,
                "HasAttribute", F(a => bProperty && (string)a[0] == "property"));
        }

        [Fact]
        public void RenamingAPropertyRenamesTheSameOneInRelatedUnits()
        {
            Guid fb = Guid.NewGuid(), derived = Guid.NewGuid(), other = Guid.NewGuid(), plain = Guid.NewGuid();
            ISignature getter = Accessor("__getSpeed", fb);
            // Of the three related getters, one has another name and one lacks the property
            // attribute, so only the one under derived qualifies.
            var related = new[] { Accessor("__getSpeed", derived), Accessor("__getOther", other), Accessor("__getSpeed", plain, false) }
                .Select(s => Fake.Of<IRelatedSignature>("Signature", s, "Reason", "derived")).ToArray();
            var crossReferences = Fake.Of<ICrossReferenceService>("GetRelatedSignatures", F(a => a[0] == getter ? related : new IRelatedSignature[0]));
            var factories = Fake.Of<IRefactoringFactories>("CreateRenamePropertyOperation",
                F(a => Fake.Of<IRefactoringRenamePropertyOperation>("Signature", Fake.Of<ISignature>("ObjectGuid", a[0]), "OldName", a[1], "NewName", a[3])));
            var rename = Fake.Of<IRefactoringRenamePropertyOperation>("Signature", Fake.Of<ISignature>("ObjectGuid", fb), "OldName", "SPEED", "NewName", "Velocity", "Getter", getter);
            var args = new RefactoringCollectDependingRefactoringsEventArgs(new IRefactoringOperation[] { rename });

            Type apEnvironment = typeof(PELTELOR.ElreVia.PropertyObject.APEnvironment);
            using (Bag.Set(apEnvironment, "CrossReferenceServiceProvider", Fake.Of<ISharedSingleInstanceProvider<ICrossReferenceService>>("Value", crossReferences)))
            using (Bag.Set(apEnvironment, "RefactoringServiceProvider", Fake.Of<ISharedSingleInstanceProvider<IRefactoringService>>("Value", Fake.Of<IRefactoringService>("Factories", factories))))
            {
                var injector = (IProvideDependentRefactorings)ComponentManager.Singleton.CreateInstance(new Guid("{ea0a4e89-1609-4ee0-82ce-8a0ce36583c2}"));
                injector.ProvideDependentRefactorings(args);
            }

            // The given rename comes first, so Skip(1) leaves only the appended ones.
            var added = args.Operation.Skip(1).Cast<IRefactoringRenamePropertyOperation>().ToList();
            Assert.Single(added);
            Assert.Equal(derived, added[0].Signature.ObjectGuid);
            // OldName keeps the case of the related getter's OrgName, Speed, not the SPEED of the
            // given rename.
            Assert.Equal("Speed", added[0].OldName);
            Assert.Equal("Velocity", added[0].NewName);
        }
    }
}
