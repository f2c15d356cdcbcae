using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel.Compiler;
using PELTELOR.ElreVia.RISCFrontEnd;
using Xunit;

namespace Tests.P096
{
    public class RiscFrontEndTests
    {
        [Fact]
        public void TheDevicesRiscFrontEndHandsTheLoopToItsBackEndAndResolvesTheJumps()
        {
            var app = new App().OnDravoTec();
            App.Result r = app.Compile(app.Loop());
            Assert.IsType<RiscFrontEnd>(r.Adapter.Codegenerator);
            Assert.Empty(r.Adapter.Errors);
            Assert.Equal(124, r.Code.CodeSize);
            // The test of x < 10 leaves the loop for g := x, the loop's end goes back to the test.
            Assert.EndsWith("jmp      ges, #20   (0x00000048)", r.Lines("jmp      ges").Single());
            Assert.EndsWith("jmp      always, #-24   (0x0000002C)", r.Lines("jmp      always").Single());
            // x lives in the frame at -4: read by the test, the increment and g := x, written twice.
            Assert.Equal(3, r.Lines("load     r6, [r3 + #-4]d").Length);
            Assert.Equal(2, r.Lines("store    [r3 + #-4]d").Length);
            // One breakpoint per statement, its successor the next instruction.
            Assert.Equal(new[] { 0x18, 0x2C, 0x38, 0x48 }, r.Pou.BreakpointList.Select(bp => bp.Offset));
            Assert.Equal(new[] { 0x1C }, r.Pou.BreakpointList.First().AssemblySuccessors);
        }

        [Fact]
        public void AJumpToALabelThatNoStatementDefinesIsReported()
        {
            var app = new App().OnDravoTec();
            App.Result r = app.Compile(new SequenceStatement(
                new JumpStatement("there", null),
                new LabelStatement("here")));
            Assert.Equal(new[] { "Internal Error (xPIC): Label not defined: there" }, r.Adapter.Errors);
        }
    }
}
