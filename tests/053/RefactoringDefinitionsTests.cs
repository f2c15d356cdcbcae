/*
 * Checks that the refactoring definer created from its GUID offers exactly one operation, renaming
 * an object in the navigator context, and defines no contexts or operations of its own.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Refactoring;
using Xunit;

namespace Tests.P053
{
    public class RefactoringDefinitionsTests
    {
        [Fact]
        public void TheDefinerTheHostCreatesOffersRenameInTheNavigatorContextOnly()
        {
            var definer = (IAutomaticRefactoringOperationDefiner)ComponentManager.Singleton.CreateInstance(new Guid("{6792203A-646E-45E7-9317-C6A5024A2E00}"));

            // Assert.Single returns the one pair: its key is the context and its value is the
            // operation description.
            var operation = Assert.Single(definer.AvailableOperations);
            Assert.Equal(NavigatorControlAutomaticRefactoringOperationDefinitions.ConfigContext_Navigator, operation.Key);
            Assert.Equal(NavigatorControlAutomaticRefactoringOperationDefinitions.ConfigDesc_RenameObject, operation.Value);
            Assert.Empty(definer.DefinedContexts);
            Assert.Empty(definer.DefinedOperations);
        }
    }
}
