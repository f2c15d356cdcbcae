/*
 * Compiles a small test program through the shared App helper and checks the x86 generator's
 * output: the exact bytes, where the global is relocated, the listing, and a round trip through
 * the archive components. Each test builds its own App, so no generator state carries over from
 * one test to the next.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Code386;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.LanguageModel.Compiler;
using PELTELOR.ElreVia.Core.Objects;
using Tests.P096;
using Xunit;

namespace Tests.P007
{
    public class Code386Tests
    {
        /// <summary>
        /// Splits on single spaces and reads each token as a hex byte, so any other separator or a
        /// token that is not hex makes Convert.ToByte throw.
        /// </summary>
        static byte[] Hex(string st)
        {
            return st.Split(' ').Select(b => Convert.ToByte(b, 16)).ToArray();
        }

        [Fact]
        public void TheDevicesDefaultGeneratorCompilesTheLoopToX86WithTheGlobalsRelocated()
        {
            var app = new App();
            App.Result r = app.Compile(app.Loop());
            Assert.IsType<Code386>(r.Adapter.Codegenerator);
            Assert.Empty(r.Adapter.Errors);
            Assert.Equal(Hex(
                "55 8B EC 83 EC 04 53 52 57 56 " +          // push ebp; mov ebp, esp; sub esp, 4; save registers
                "A1 00 00 00 00 83 C0 01 89 45 FC " +       // x := g + 1
                "8B 45 FC 8B D0 B8 0A 00 00 00 3B D0 7D 0B " + // WHILE x < 10: jge past the loop
                "8B 45 FC 83 C0 01 89 45 FC EB E7 " +       // x := x + 1; jmp back to the test
                "8B 45 FC A3 00 00 00 00 " +                // g := x
                "5E 5F 5A 5B 83 C4 04 C9 C3"), r.Bytes);
            // Counting through the expected bytes, offsets 11 and 50 are where the two four-byte
            // zero fields begin, so both relocations in area 1 point at those still empty address
            // slots.
            Assert.Equal(new[] { "1:11", "1:50" }, r.Code.RelocationList.Select(rel => rel.Area + ":" + rel.Offset));
            Assert.Equal(4, r.Lines("  BP  ").Length);
        }

        [Fact]
        public void TheListingsShowTheInstructionsOfTheCompiledCode()
        {
            var app = new App();
            App.Result r = app.Compile(app.Loop());
            Assert.Contains("push ebp", r.Listing);
            Assert.Contains("mov eax, dword ptr [ebp - 4]", r.Listing);

            // The code buffer's disassembler finds its library in the working folder, as beside the program.
            string stFolder = Environment.CurrentDirectory;
            // The working folder is switched to the folder of the generator's assembly and
            // restored in the finally block, so a failed assertion does not leave later tests
            // running in the wrong folder.
            Environment.CurrentDirectory = Path.GetDirectoryName(typeof(Code386).Assembly.Location);
            try
            {
                string stLine;
                byte[] bytes;
                // Reads one instruction at offset 1 with 0x2000 as the base address. It returns
                // the instruction's length of 2, and the line shows 0x2001, which is the base plus
                // the offset.
                Assert.Equal(2, Codex86_32Disassembler.DisassembleInstruction(new MemoryStream(r.Bytes), 1, 0x2000, false, out stLine, out bytes));
                Assert.Equal("00002001    8BEC                : mov ebp, esp", stLine);
            }
            finally
            {
                Environment.CurrentDirectory = stFolder;
            }
        }

        [Fact]
        public void ADeviceWithTheSse2UnitGetsRealArithmeticAsSseInstructions()
        {
            var app = new App();
            app.Device.SetValue(CGConstants.TRG_SSE2_UNIT, true);
            var real = new CompiledType(TypeClass.Real);
            Variable v = app.Signature.AddLocal("r", TypeClass.Real);
            App.Result r = app.Compile(app.Assign(v, new OperatorExpression(Operator.Add, real, app.Var(v), new LiteralExpression(new LiteralValue(1.5), real))));
            Assert.Empty(r.Adapter.Errors);
            // These offsets are fixed positions in the generated code, so any change to the
            // prologue or to how the operands are loaded moves the instructions and fails these
            // checks.
            Assert.Equal(Hex("F3 0F 58 C8"), r.Bytes.Skip(0x1C).Take(4));   // addss xmm1, xmm0
            Assert.Equal(Hex("F3 0F 11 4D F8"), r.Bytes.Skip(0x20).Take(5)); // movss [ebp-8], xmm1
        }

        [Fact]
        public void TheCompiledCodeIsArchivedAndReadBackWithItsBytesAndRelocations()
        {
            var app = new App();
            App.Result r = app.Compile(app.Loop());
            var stream = new MemoryStream();
            // The writer and reader are created by class id through the component manager, so the
            // test exercises whichever serializer is registered under those ids.
            var writer = (IArchiveWriter)ComponentManager.Singleton.CreateInstance(new Guid("{faf50513-65d5-400a-9c60-0f93d2fe68a2}"));
            writer.Initialize(stream, null);
            writer.Save((IArchivable)r.Code);
            // Rewound so that the reader starts at the first byte the writer produced.
            stream.Position = 0;
            var reader = (IArchiveReader)ComponentManager.Singleton.CreateInstance(new Guid("{0062bbb3-1cc2-4e64-b515-cab76c9f7ebb}"));
            reader.Initialize(stream);
            var copy = Assert.IsType<CompiledCode>(reader.Load());
            Assert.Equal(r.Bytes.Length, copy.CodeSize);
            var bytes = new MemoryStream();
            // The copy writes out its code bytes for comparison with the compiled ones, and its
            // relocations must keep the same areas and offsets.
            copy.GetCode(new BinaryWriter(bytes));
            Assert.Equal(r.Bytes, bytes.ToArray());
            Assert.Equal(new[] { "1:11", "1:50" }, copy.RelocationList.Select(rel => rel.Area + ":" + rel.Offset));
        }
    }
}
