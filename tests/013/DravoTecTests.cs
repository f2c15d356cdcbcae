/*
 * Compiles through the App helper with the DravoTec back end. It checks that a global is reached
 * through one relocated address in the constant table and that an oversized frame is reported as
 * an error.
 */
using System.Linq;
using PELTELOR.ElreVia.Core;
using Tests.P096;
using Xunit;

namespace Tests.P013
{
    public class DravoTecTests
    {
        [Fact]
        public void TheBackEndReachesAGlobalThroughOneRelocatedAddressInItsConstantTable()
        {
            var app = new App().OnDravoTec();
            App.Result r = app.Compile(app.Assign(app.G, app.Add(app.Var(app.G), app.Lit(5))));
            Assert.Empty(r.Adapter.Errors);
            // The address of g is loaded once from the table and serves the read and the write.
            Assert.Single(r.Lines("load     r0, [r4 + #"));
            Assert.Single(r.Lines("add      r6, #5, r6"));
            Assert.Contains(";Begin constant table", r.Listing);
            IRelocation relocation = r.Code.RelocationList.Single();
            Assert.Equal(1, relocation.Area);
            // The single relocation covers the last four bytes of the code, and those bytes are
            // zero in the compiled output.
            Assert.Equal(r.Code.CodeSize - 4, relocation.Offset);
            Assert.Equal(new byte[4], r.Bytes.Skip(relocation.Offset).ToArray());
        }

        [Fact]
        public void AFrameBeyondTheImmediateRangeIsReported()
        {
            var app = new App().OnDravoTec();
            App.Result r = app.Compile(app.Loop(), 40000);
            Assert.Equal(new[] { "Stack size is to big", "Stack size is to big" }, r.Adapter.Errors);
        }
    }
}
