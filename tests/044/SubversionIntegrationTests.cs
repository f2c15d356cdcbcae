/*
 * Tests the result rules of two Subversion conflict query argument types. A resolution query takes
 * only real decisions, and the default handler's query accepts conflict markers only when it is
 * constructed with markers supported. Fake.Of supplies the info and solver collaborators.
 */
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
            // A refused assignment throws and leaves the earlier Skip in place, as the later
            // assertion confirms.
            Assert.Throws<InvalidOperationException>(() => query.Result = SvnConflictResolutionQueryResult.None);
            // 99 is cast to the enum but is not one of its defined values.
            Assert.Throws<InvalidOperationException>(() => query.Result = (SvnConflictResolutionQueryResult)99);
            Assert.Equal(SvnConflictResolutionQueryResult.Skip, query.Result);
            // The conflicts info argument may not be null.
            Assert.Throws<ArgumentNullException>(() => new SvnConflictResolutionQueryEventArgs(null, Fake.Of<ISvnConflictSolver>()));
        }

        [Fact]
        public void TheDefaultConflictHandlerOffersConflictMarkersOnlyWhereTheyAreSupported()
        {
            var withMarkers = new SvnDefaultConfictHandlerUserQueryEventArgs("conflict", true);
            var withoutMarkers = new SvnDefaultConfictHandlerUserQueryEventArgs("conflict", false);
            // A new query starts at Unknown until a handler answers.
            Assert.Equal((int)ConflictResolutionDefaultImplementationResult.Unknown, withMarkers.Result);
            withMarkers.Result = (int)ConflictResolutionDefaultImplementationResult.UseConflictMarkers;
            withoutMarkers.Result = 0;
            // Markers are refused when the query was constructed with false, and the failed set
            // keeps the 0 assigned before.
            Assert.Throws<InvalidOperationException>(() => withoutMarkers.Result = (int)ConflictResolutionDefaultImplementationResult.UseConflictMarkers);
            // -1 is refused even on the query that supports markers.
            Assert.Throws<InvalidOperationException>(() => withMarkers.Result = -1);
            Assert.Equal(0, withoutMarkers.Result);
        }
    }
}
