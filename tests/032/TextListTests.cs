using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.TextList;
using Xunit;

namespace Tests.P032
{
    /// <summary>Text lists in a project of the engine: the object kinds, the commands and pages.</summary>
    [Collection("Projects of the engine")]
    public class TextListTests : IDisposable
    {
        const string TEXTLIST = "{2BEF0454-1BD3-412a-AC2C-AF0F31DBC40F}";
        static readonly Guid GLOBAL_TEXTLIST = new Guid("{B5430773-3042-47d6-A6D3-28650A6CE532}");
        readonly string _folder = Path.Combine(Path.GetTempPath(), "032-" + Guid.NewGuid().ToString("N"));
        readonly IObjectManager _om = SystemInstances.ObjectMgr;
        readonly Guid _app;
        IProject _project;

        public TextListTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            Guid plcLogic = Add(Guid.Empty, "Plc Logic", "{40b404f9-e5dc-42c6-907f-c89f4a517386}");
            _app = Add(plcLogic, "App", "{ECADC42E-716E-4ff3-A93C-0CD143F9743F}");
        }

        public void Dispose()
        {
            if (_project != null)
                _project.Close();
            Directory.Delete(_folder, true);
        }

        Guid Add(Guid parent, string stName, string stFactoryOrTypeGuid)
        {
            object created = ComponentManager.Singleton.CreateInstance(new Guid(stFactoryOrTypeGuid));
            IObject obj = created is IObjectFactory ? ((IObjectFactory)created).Create() : (IObject)created;
            return _om.AddObject(_project.Handle, parent, Guid.NewGuid(), obj, stName, -1);
        }

        /// <summary>A text list below the application with the languages and rows (id, default, texts...).</summary>
        Guid AddTextList(string stName, string[] languages, params string[][] rows)
        {
            var textList = (TextListObject)ComponentManager.Singleton.CreateInstance(new Guid(TEXTLIST));
            foreach (string stLanguage in languages)
                textList.AddLanguage(stLanguage);
            textList.RemoveRow(0);
            foreach (string[] cells in rows)
                textList.AddRow(new TextListRow { ID = cells[0], Default = cells[1], LanguageTexts = new ArrayList(cells.Skip(2).ToArray()) });
            return _om.AddObject(_project.Handle, _app, Guid.NewGuid(), textList, stName, -1);
        }

        TextListObject Read(Guid guid)
        {
            return (TextListObject)_om.GetObjectToRead(_project.Handle, guid).Object;
        }

        static string[] Cells(ITextListRow row)
        {
            return new[] { row.ID, row.Default }.Concat(row.LanguageTexts.Cast<string>()).ToArray();
        }

        static void Run(string stWords)
        {
            string[] args;
            var command = ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(stWords.Split(' '), out args);
            Assert.NotNull(command);
            command.ExecuteBatch(args);
        }

        [Fact]
        public void ATextListIsSavedAndReadBackWithItsRowsAndAnEmptyEditRow()
        {
            Guid guid = AddTextList("Texts", new[] { "de", "en" }, new[] { "1", "One", "Eins", "one" }, new[] { "2", "Two", "Zwei" });
            string path = _project.Path;
            Assert.True(_project.Save());
            _project.Close();

            _project = SystemInstances.Engine.Projects.OpenProject(path);
            TextListObject read = Read(guid);
            Assert.Equal(new[] { "de", "en" }, read.Languages.Cast<string>());
            Assert.Equal(3, read.Count);
            Assert.Equal(new[] { "1", "One", "Eins", "one" }, Cells(read.GetTextListRowAt(0)));
            Assert.Equal(new[] { "2", "Two", "Zwei", "" }, Cells(read.GetTextListRowAt(1)));
            Assert.True(((TextListRow)read.GetTextListRowAt(2)).IsEmpty);
            Assert.Same(read, ((TextListRow)read.GetTextListRowAt(0)).OwningTextList);
            Assert.Equal("Zwei", read.GetTextFromID("2", "DE"));
            Assert.Equal("Two", read.GetTextFromID("2", "fr"));
        }
    }
}
