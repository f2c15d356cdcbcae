/*
 * Tests the batch command that writes a library's interface as an m4 file and, with C=True, as a C
 * header, and tests the hex writer that puts downloaded code into address records. Each test gets
 * a fresh temporary folder and an empty project named Lib. POUs are added through the object
 * manager, then the command is found and run by its batch words. The hex test needs no project: it
 * feeds the hex writer faked area and code piece descriptions and compares the records line by
 * line.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.BuildCommands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using Tests.P089;
using Xunit;

namespace Tests.P004
{
    /// <summary>The generate external library command by its batch words, and the records of the hex file.</summary>
    public class BuildCommandsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder and project,
        /// and Dispose deletes both.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "004-" + Guid.NewGuid().ToString("N"));
        readonly IProject _project;

        public BuildCommandsTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            // The project file name gives the fallback library name: without Name= the command
            // still writes LibItf.m4 here, as the second test checks.
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Lib.project", new Guid[0]);
        }

        public void Dispose()
        {
            _project.Close();
            Directory.Delete(_folder, true);
        }

        static void Run(params string[] words)
        {
            // FindBatchCommand matches the leading words ("project", "generateextlibm4") to a
            // command and returns the remaining words as its arguments.
            string[] arguments;
            ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(words, out arguments).ExecuteBatch(arguments);
        }

        static string RunAndPrint(params string[] words)
        {
            // Console output is captured because the command prints its errors rather than
            // throwing them. The original writer is restored in finally so a throwing command does
            // not leave later tests writing into this StringWriter.
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Run(words);
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        void AddPOU(string stName, string stDeclaration)
        {
            // Every POU is added at the top of the project (Guid.Empty parent), whatever kind of
            // block its declaration text declares.
            SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), POUObjectTests.CreatePOU(stDeclaration, PELTELOR.ElreVia.POUObject.POULevel.Program), stName, -1);
        }

        [Fact]
        public void GenerateExtLibM4WritesTheInterfaceOfTheLibrarysFunctionBlocksAndFunctions()
        {
            // An ARRAY [0..9] local covers the VAR section and the array mapping; 0..9 is ten
            // elements, so the header must declare arrHistory[10].
            AddPOU("Counter", "FUNCTION_BLOCK Counter\nVAR_INPUT\n\tbEnable : BOOL;\nEND_VAR\nVAR_OUTPUT\n\tnValue : INT;\nEND_VAR\nVAR\n\tarrHistory : ARRAY [0..9] OF INT;\nEND_VAR\n");
            AddPOU("Scale", "FUNCTION Scale : REAL\nVAR_INPUT\n\tx : INT;\nEND_VAR\n");
            AddPOU("Main", "PROGRAM Main\nVAR\n\tc : Counter;\nEND_VAR\n");
            // The m4export_hide attribute must keep this block out of both files.
            AddPOU("Hidden", "{attribute 'm4export_hide'}\nFUNCTION_BLOCK Hidden\n");
            RunAndPrint("project", "generateextlibm4", "Path=" + _folder, "Name=Lib", "C=True");
            string m4 = File.ReadAllText(Path.Combine(_folder, "LibItf.m4"));
            // Parameters are listed as section, name and type in declaration order, separated by
            // ", ".
            Assert.Contains("define(`Counter_PARAMETERS', `VAR_INPUT bEnable BOOL, VAR_OUTPUT nValue INT, VAR arrHistory ARRAY [0..9] OF INT')dnl", m4);
            Assert.Contains("define(`Scale_RESULT', `REAL')dnl", m4);
            // A PROGRAM is no part of a library's interface, so Main must not appear even though
            // it uses Counter.
            Assert.DoesNotContain("Main", m4);
            Assert.DoesNotContain("Hidden", m4);
            string c = File.ReadAllText(Path.Combine(_folder, "LibItf.h"));
            // In the C struct, INT maps to int16_t and the instance struct is followed by a
            // function that takes a pointer to it.
            Assert.Contains("\tint16_t arrHistory[10];\n} Counter_t;\nvoid Counter(Counter_t *p);", c);
            // A function's struct holds its inputs followed by a field named after the function
            // for its REAL result, mapped to float.
            Assert.Contains("\tint16_t x;\n\tfloat Scale;\n} Scale_t;", c);
        }

        [Fact]
        public void GenerateExtLibM4WithoutPathAndNameWritesBesideTheProjectUnderItsName()
        {
            AddPOU("Counter", "FUNCTION_BLOCK Counter\nVAR_INPUT\n\tbEnable : BOOL;\nEND_VAR\n");
            // With only C=True, the folder and name come from the project itself: _folder and Lib.
            RunAndPrint("project", "generateextlibm4", "C=True");
            Assert.True(File.Exists(Path.Combine(_folder, "LibItf.m4")));
            Assert.True(File.Exists(Path.Combine(_folder, "LibItf.h")));
        }

        [Fact]
        public void GenerateExtLibM4StopsWithAnErrorWhenTheLicenceRefusesTheProject()
        {
            // The licence (Lite, no key) allows no DNP3 client: the compile is refused, nothing is written.
            AddPOU("Counter", "FUNCTION_BLOCK Counter\n");
            string stDescription = Path.Combine(_folder, "Client.devdesc.xml");
            // Only the device description's identification and name are given; the object is built
            // from this file, not from a device repository.
            File.WriteAllText(stDescription, "<DeviceDescription><Device><DeviceIdentification><Type>4102</Type><Id>1026 8002</Id><Version>1.0.0.0</Version>"
                + "</DeviceIdentification><DeviceInfo><Name>DNP3 Client</Name></DeviceInfo></Device></DeviceDescription>");
            SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), PELTELOR.ElreVia.DeviceObject.GenericDeviceObject.FromDescription(stDescription), "Client", -1);
            // The refusal reaches the test as printed text starting with "Error:", not as an
            // exception.
            Assert.Contains("Error: Err M4 Compile Errors", RunAndPrint("project", "generateextlibm4", "Path=" + _folder, "Name=Lib", "C=True"));
            // Nothing is written when the compile is refused, not even a partial m4 file.
            Assert.Empty(Directory.GetFiles(_folder, "*.m4"));
        }

        [Fact]
        public void GenerateExtLibM4RefusesArgumentsItDoesNotKnow()
        {
            // "Path" without "=value" and "M4=Maybe" (not a boolean) are malformed and raise
            // ArgumentException. An unknown key such as Color raises NotSupportedException
            // instead.
            Assert.Throws<ArgumentException>(() => Run("project", "generateextlibm4", "Path"));
            Assert.Throws<ArgumentException>(() => Run("project", "generateextlibm4", "M4=Maybe"));
            Assert.Throws<NotSupportedException>(() => Run("project", "generateextlibm4", "Color=Red"));
        }

        [Fact]
        public void TheCodeIsWrittenAsDataRecordsUnderTheUpperAddressOfEachPart()
        {
            // The area starts 8 bytes below a 64 KiB boundary (0x1FFF8), so the 20 code bytes
            // 0x01..0x14 cross into the next upper address.
            var area = Fake.Of<IArea>("StartAddress", 0x1FFF8, "Index", 1);
            var code = Fake.Of<ICodePiece2>("Destination", Fake.Of<IDataLocation>("Area", (ushort)0, "Offset", 0), "Code", Enumerable.Range(1, 20).Select(i => (byte)i).ToArray());
            var info = Fake.Of<IDownloadInfo>("Areas", new[] { area }, "CodePieces", new ICodePiece[] { code });
            var hex = new StringWriter();

            // Without an application online there is no boot project: the dump ends after the code.
            Assert.False(new HexFile(info, null, Guid.NewGuid(), hex).Dump());
            // Per Intel HEX, the first record sets the upper address 0x0001; its checksum is 0x100
            // minus (02+00+00+04+00+01 = 07), which gives F9. That record appears twice before any
            // data. Sixteen bytes go at offset FFF8, and the remaining four continue at 0x1FFF8 +
            // 16 = 0x20008. That needs upper address 0x0002 and offset 0008, with checksum 0x100 −
            // (04+08+11+12+13+14 = 0x56) = AA.
            Assert.Equal(new[]
            {
                ":020000040001F9", ":020000040001F9",
                ":10FFF8000102030405060708090A0B0C0D0E0F1071",
                ":020000040002F8",
                ":0400080011121314AA",
            }, hex.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
        }
    }
}
