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
        readonly string _folder = Path.Combine(Path.GetTempPath(), "004-" + Guid.NewGuid().ToString("N"));
        readonly IProject _project;

        public BuildCommandsTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Lib.project", new Guid[0]);
        }

        public void Dispose()
        {
            _project.Close();
            Directory.Delete(_folder, true);
        }

        static void Run(params string[] words)
        {
            string[] arguments;
            ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(words, out arguments).ExecuteBatch(arguments);
        }

        [Fact]
        public void GenerateExtLibM4StopsWithAnErrorWhenTheProjectDoesNotCompile()
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Run("project", "generateextlibm4", "Path=" + _folder, "Name=Lib", "C=True");
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("Error: Err M4 Compile Errors", output.ToString());
            Assert.Empty(Directory.GetFiles(_folder, "*.m4"));
        }

        [Fact]
        public void GenerateExtLibM4RefusesArgumentsItDoesNotKnow()
        {
            Assert.Throws<ArgumentException>(() => Run("project", "generateextlibm4", "Path"));
            Assert.Throws<ArgumentException>(() => Run("project", "generateextlibm4", "M4=Maybe"));
            Assert.Throws<NotSupportedException>(() => Run("project", "generateextlibm4", "Color=Red"));
        }

        [Fact]
        public void TheCodeIsWrittenAsDataRecordsUnderTheUpperAddressOfEachPart()
        {
            var area = Fake.Of<IArea>("StartAddress", 0x1FFF8, "Index", 1);
            var code = Fake.Of<ICodePiece2>("Destination", Fake.Of<IDataLocation>("Area", (ushort)0, "Offset", 0), "Code", Enumerable.Range(1, 20).Select(i => (byte)i).ToArray());
            var info = Fake.Of<IDownloadInfo>("Areas", new[] { area }, "CodePieces", new ICodePiece[] { code });
            var hex = new StringWriter();

            // Without an application online there is no boot project: the dump ends after the code.
            Assert.False(new HexFile(info, null, Guid.NewGuid(), hex).Dump());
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
