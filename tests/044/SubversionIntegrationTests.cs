using System;
using PELTELOR.ElreVia.SubversionIntegration;
using Tests.P089;
using Xunit;

namespace Tests.P044
{
    /// <summary>The answer a handler gives to a conflict resolution query of the Subversion integration.</summary>
    public class SubversionIntegrationTests
    {
        [Fact]
        public void AConflictQueryTakesOnlyARealDecision()
        {
            var query = new SvnConflictResolutionQueryEventArgs(Fake.Of<ISvnConflictsInfo>(), Fake.Of<ISvnConflictSolver>());
            query.Result = SvnConflictResolutionQueryResult.Skip;
            Assert.Equal(SvnConflictResolutionQueryResult.Skip, query.Result);
            Assert.Throws<InvalidOperationException>(() => query.Result = SvnConflictResolutionQueryResult.None);
            Assert.Throws<InvalidOperationException>(() => query.Result = (SvnConflictResolutionQueryResult)99);
            Assert.Equal(SvnConflictResolutionQueryResult.Skip, query.Result);
            Assert.Throws<ArgumentNullException>(() => new SvnConflictResolutionQueryEventArgs(null, Fake.Of<ISvnConflictSolver>()));
        }
    }
}
