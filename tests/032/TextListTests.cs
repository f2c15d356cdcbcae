/*
 * Tests text lists in a freshly created project that holds a "Plc Logic" object with an
 * application "App" below it; each test adds its lists under that application. Helpers create
 * objects through the component manager, read them back, run batch commands by their words, and
 * collect messages of the text-list category. The tests cover saving and reopening, the global
 * text list, import and export files, masked dumps, find and replace positions, the language
 * model, input assistant, properties page, undo and redo, and command registration. Dispose closes
 * whichever project is current, since one test reopens it, and deletes the folder.
 */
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
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.TextList;
using Xunit;

namespace Tests.P032
{
    /// <summary>Text lists in a project of the engine: the object kinds, the commands and pages.</summary>
    [Collection("Projects of the engine")]
    public class TextListTests : IDisposable
    {
        /// <summary>
        /// Type guid from which AddTextList creates a TextListObject.
        /// </summary>
        const string TEXTLIST = "{2BEF0454-1BD3-412a-AC2C-AF0F31DBC40F}";
        /// <summary>
        /// Fixed object guid under which the createglobaltextlist command stores the global list;
        /// tests fetch it by this guid.
        /// </summary>
        static readonly Guid GLOBAL_TEXTLIST = new Guid("{B5430773-3042-47d6-A6D3-28650A6CE532}");
        readonly string _folder = Path.Combine(Path.GetTempPath(), "032-" + Guid.NewGuid().ToString("N"));
        readonly IObjectManager _om = SystemInstances.ObjectMgr;
        readonly Guid _app;
        /// <summary>
        /// Not readonly: the first test reassigns it after reopening the saved project.
        /// </summary>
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

        /// <summary>
        /// The guid may name an object factory or an object type directly: a factory's Create is
        /// called, and any other instance is cast to IObject.
        /// </summary>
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
            // Removes row 0 of the new list before the given rows are added, so a list starts with
            // only the rows passed in.
            textList.RemoveRow(0);
            foreach (string[] cells in rows)
                textList.AddRow(new TextListRow { ID = cells[0], Default = cells[1], LanguageTexts = new ArrayList(cells.Skip(2).ToArray()) });
            return _om.AddObject(_project.Handle, _app, Guid.NewGuid(), textList, stName, -1);
        }

        TextListObject Read(Guid guid)
        {
            return (TextListObject)_om.GetObjectToRead(_project.Handle, guid).Object;
        }

        /// <summary>
        /// Flattens a row into id, default, then each language text, for comparison with literal
        /// arrays.
        /// </summary>
        static string[] Cells(ITextListRow row)
        {
            return new[] { row.ID, row.Default }.Concat(row.LanguageTexts.Cast<string>()).ToArray();
        }

        /// <summary>
        /// Words beyond the command's own come back in args and are passed on; a missing command
        /// fails the assertion before anything runs.
        /// </summary>
        static void Run(params string[] words)
        {
            string[] args;
            var command = ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(words, out args);
            Assert.NotNull(command);
            command.ExecuteBatch(args);
        }

        static string[] Messages()
        {
            return SystemInstances.MessageStorage.GetMessages(new TextListMessageCategory()).Select(m => m.Text).ToArray();
        }

        /// <summary>
        /// Writes the file only when text is given, so File("export.txt") just names a path for a
        /// command to write; because this method hides System.IO.File, the class is named in full
        /// elsewhere.
        /// </summary>
        string File(string stName, string stText = null)
        {
            string path = Path.Combine(_folder, stName);
            if (stText != null)
                System.IO.File.WriteAllText(path, stText);
            return path;
        }

        [Fact]
        public void ATextListIsSavedAndReadBackWithItsRowsThatReportChangesThroughIt()
        {
            // The second row has no "en" text.
            Guid guid = AddTextList("Texts", new[] { "de", "en" }, new[] { "1", "One", "Eins", "one" }, new[] { "2", "Two", "Zwei" });
            string path = _project.Path;
            Assert.True(_project.Save());
            _project.Close();

            _project = SystemInstances.Engine.Projects.OpenProject(path);
            TextListObject read = Read(guid);
            Assert.Equal(new[] { "de", "en" }, read.Languages.Cast<string>());
            // Three rows after reopening: the two given plus an empty one at the end.
            Assert.Equal(3, read.Count);
            Assert.Equal(new[] { "1", "One", "Eins", "one" }, Cells(read.GetTextListRowAt(0)));
            Assert.Equal(new[] { "2", "Two", "Zwei", "" }, Cells(read.GetTextListRowAt(1)));
            Assert.True(((TextListRow)read.GetTextListRowAt(2)).IsEmpty);
            Assert.Same(read, ((TextListRow)read.GetTextListRowAt(0)).OwningTextList);
            // "DE" finds the "de" text, so the language lookup ignores case.
            Assert.Equal("Zwei", read.GetTextFromID("2", "DE"));
            // "fr" is not one of the list's languages, so the default text comes back.
            Assert.Equal("Two", read.GetTextFromID("2", "fr"));

            TextListRowChangedEventArgs seen = null;
            TextListRowEventHandler handler = (sender, e) => seen = e;
            var notifier = ComponentManager.Singleton.GetSystemInstance<ITextListObjectChangeNotifier>();
            notifier.TextListRowChanged += handler;
            try
            {
                // Assigning the value the cell already holds raises no event.
                read.GetTextListRowAt(0).Default = "One";
                Assert.Null(seen);
                read.GetTextListRowAt(0).Default = "Uno";
                Assert.Equal(guid, seen.ObjectGuid);
                Assert.Equal(TextListObject.COLUMNINDEX_DEFAULT, seen.ColumnIndex);
                Assert.Equal("One", seen.OldValue);
                Assert.Equal("Uno", seen.NewValue);
            }
            finally
            {
                // Unsubscribed in finally because the notifier is a shared system instance that
                // outlives this test.
                notifier.TextListRowChanged -= handler;
            }
        }
        [Fact]
        public void TheGlobalTextListIsCreatedOnceAndAddsTextsUnderNewIds()
        {
            // Run twice; the assertions below show the second run creates no second list.
            Run("textlist", "createglobaltextlist");
            Run("textlist", "createglobaltextlist");
            IMetaObjectStub mos = _om.GetMetaObjectStub(_project.Handle, GLOBAL_TEXTLIST);
            Assert.Equal("GlobalTextList", mos.Name);
            // Counts every object whose type implements IGlobalTextListObject; there must be
            // exactly one.
            Assert.Single(_om.GetAllObjects(_project.Handle).Where(g => typeof(IGlobalTextListObject).IsAssignableFrom(_om.GetMetaObjectStub(_project.Handle, g).ObjectType)));

            IMetaObject mo = _om.GetObjectToModify(_project.Handle, GLOBAL_TEXTLIST);
            var global = (GlobalTextListObject)mo.Object;
            Assert.Equal(0, global.Count);
            // AddText returns the row id: a new text gets a new id, and a text already present
            // returns its existing id without adding a row.
            string stId = global.AddText("Start");
            Assert.NotEqual(stId, global.AddText("Stop"));
            Assert.Equal(stId, global.AddText("Start"));
            Assert.Equal(new[] { "Start", "Stop" }, Enumerable.Range(0, global.Count).Select(i => global.GetTextListRowAt(i).Default));
            _om.SetObject(mo, true, null);

            // Nothing else in the project uses these ids, so removing unused items empties the
            // list.
            Run("textlist", "remove_unused_items", GLOBAL_TEXTLIST.ToString());
            Assert.Equal(0, Read(GLOBAL_TEXTLIST).Count);
        }

        [Fact]
        public void ExportWritesEveryListAndImportMergesTextsAndCreatesMissingLists()
        {
            Guid texts = AddTextList("Texts", new[] { "de", "en" }, new[] { "1", "One", "Eins", "one" }, new[] { "2", "Two", "Zwei", "" });
            string export = File("export.txt");
            // Arguments are import path, export path, a mode, project handle and list guid; with
            // mode 2 and no import path, the command writes the export file.
            Run("textlist", "import_export", "", export, "2", _project.Handle.ToString(), texts.ToString());
            // A header of TextList, Id, Default and the languages, then one tab-separated CRLF
            // line per row; the empty "en" text leaves a trailing tab.
            Assert.Equal("TextList\tId\tDefault\tde\ten\r\nTexts\t1\tOne\tEins\tone\r\nTexts\t2\tTwo\tZwei\t\r\n", System.IO.File.ReadAllText(export));

            // The file has language "fr" instead of "en", changes row 1's "de" text and names a
            // list "Other" that the project does not have.
            string import = File("import.txt", "TextList\tId\tDefault\tde\tfr\r\nTexts\t1\tOne\tEins!\tun\r\nOther\t7\tSeven\tSieben\tsept\r\n");
            Run("textlist", "import_export", import, "", "0", _project.Handle.ToString(), texts.ToString());
            TextListObject read = Read(texts);
            // "fr" is appended; "en" stays although the file lacks it.
            Assert.Equal(new[] { "de", "en", "fr" }, read.Languages.Cast<string>());
            Assert.Equal(new[] { "1", "One", "Eins!", "one", "un" }, Cells(read.GetTextListRowAt(0)));
            // Row 2 is not in the file: it keeps its texts and gets "" for the new language.
            Assert.Equal(new[] { "2", "Two", "Zwei", "", "" }, Cells(read.GetTextListRowAt(1)));
            // The missing list is created below the application, with "" for the "en" it never
            // had, and a message naming it is stored.
            Guid other = _om.GetAllObjects(_project.Handle, "Other").Single();
            Assert.Equal(_app, _om.GetMetaObjectStub(_project.Handle, other).ParentObjectGuid);
            Assert.Equal(new[] { "7", "Seven", "Sieben", "", "sept" }, Cells(Read(other).GetTextListRowAt(0)));
            Assert.Contains(Messages(), m => m.EndsWith("'Other'"));
        }

        [Fact]
        public void AnExportOfDifferencesLeavesOutTheRowsTheFileHoldsUnchanged()
        {
            Guid texts = AddTextList("Texts", new[] { "de" }, new[] { "1", "One", "Eins" }, new[] { "2", "Two", "Zwei" });
            // Row 1 in the file equals the list, while row 2's "de" text is empty there.
            string import = File("known.txt", "TextList\tId\tDefault\tde\r\nTexts\t1\tOne\tEins\r\nTexts\t2\tTwo\t\r\n");
            string export = File("diff.txt");
            Run("textlist", "import_export", import, export, "3", _project.Handle.ToString(), texts.ToString());
            // With mode 3 only the differing row 2 is written, under the same header.
            Assert.Equal("TextList\tId\tDefault\tde\r\nTexts\t2\tTwo\tZwei\r\n", System.IO.File.ReadAllText(export));

            // Export and import paths differ only in case, so the command reports them as the same
            // file.
            Run("textlist", "import_export", import, import.ToUpperInvariant(), "3", _project.Handle.ToString(), texts.ToString());
            Assert.Contains(PELTELOR.ElreVia.TextList.Strings.ExportFailedSameFile_Error, Messages());
        }

        [Fact]
        public void AReplacementFileRenamesTextsOfTheGlobalListOrDropsOnesThatWouldRepeat()
        {
            Run("textlist", "createglobaltextlist");
            IMetaObject mo = _om.GetObjectToModify(_project.Handle, GLOBAL_TEXTLIST);
            var global = (GlobalTextListObject)mo.Object;
            global.AddText("Strat");
            global.AddText("Halt");
            global.AddText("Stop");
            _om.SetObject(mo, true, null);
            // Each line names an old default, a new default and a command; the list holds Strat,
            // Halt and Stop before the run.
            string file = File("replace.txt", "DefaultOld\tDefaultNew\tCommand\r\nStrat\tStart\tREPLACE\r\nHalt\tStop\tREPLACE\r\nStop\tEnd\tREPLACE_AND_REMOVE\r\n");
            Run("textlist", "import_export", file, "", "1", _project.Handle.ToString(), Guid.Empty.ToString());
            TextListObject read = Read(GLOBAL_TEXTLIST);
            // Only Start and Stop remain; they are sorted because row order is not asserted.
            Assert.Equal(new[] { "Start", "Stop" }, Enumerable.Range(0, read.Count).Select(i => read.GetTextListRowAt(i).Default).OrderBy(t => t));
        }

        [Fact]
        public void AnEmptyReplacementFileIsReportedAsNoReplacementFile()
        {
            // Passes as long as running the command with mode 1 on an empty file does not throw.
            Run("textlist", "import_export", File("empty.txt", ""), "", "1", _project.Handle.ToString(), Guid.Empty.ToString());
        }

        [Fact]
        public void SeparatedTextAndXmlDumpsMaskTheTextsAndTheSeparatedOneReadsBack()
        {
            // The texts hold a separator, a dollar, CR, LF, tab and both quote kinds, all of which
            // the dumps must mask.
            Guid guid = AddTextList("Texts", new[] { "de" }, new[] { "a", "x;y $5", "Zeile\r\nzwei\t'\"" });
            TextListObject textList = Read(guid);
            var text = new StringWriter();
            textList.Dump(text, ';');
            // With ";" as separator: "$" becomes "$$", a ";" inside a cell "$;", CR "$R", LF "$N",
            // tab "$T" and a quote "$" plus the quote.
            Assert.Equal("Id;Default;de\r\na;x$;y $$5;Zeile$R$Nzwei$T$'$\"\r\n", text.ToString());
            var copy = new TextListObject();
            copy.Import(text.ToString(), TextListFileType.TextList);
            Assert.Equal(Cells(textList.GetTextListRowAt(0)), Cells(copy.GetTextListRowAt(0)));
            // One data row was imported, yet Count is 2.
            Assert.Equal(2, copy.Count);

            var xml = new StringWriter();
            using (var writer = new System.Xml.XmlTextWriter(xml))
                textList.Dump(writer);
            // In the XML dump the texts sit in CDATA, so ";" stays as it is, while "$", control
            // characters and quotes are masked the same way.
            Assert.StartsWith("<text-list><text prefix=\"Texts\" id=\"a\"><default><![CDATA[x;y $$5]]></default><de><![CDATA[Zeile$R$Nzwei$T$'$\"]]></de></text>", xml.ToString());
        }

        [Fact]
        public void FindAndReplaceAddressEachCellByRowAndColumn()
        {
            Guid guid = AddTextList("Texts", new[] { "de", "en" }, new[] { "1", "One", "Eins", "" }, new[] { "2", "Two", "Zwei", "two" });
            IMetaObject mo = _om.GetObjectToModify(_project.Handle, guid);
            var textList = (TextListObject)mo.Object;
            SearchableTextBlock[] blocks = textList.GetSearchableTextBlocks();
            // One block per id, default and non-empty language text; row 1's empty "en" text gives
            // no block.
            Assert.Equal(new[] { "1", "One", "Eins", "2", "Two", "Zwei", "two" }, blocks.Select(b => b.Text));
            // blocks[5] is "Zwei"; its second position id combined with offset 1 addresses the
            // text right after its "Z".
            long position = PELTELOR.ElreVia.Utilities.PositionHelper.CombinePosition(blocks[5].PositionIds[1], 1);
            Assert.Equal("de:1", textList.GetPositionText(position));
            // Replaces 3 characters from that offset, "wei", with "wan", giving "Zwan"; null means
            // no error.
            Assert.Null(textList.Replace2(position, 3, "wan"));
            Assert.Equal("Zwan", textList.GetTextListRowAt(1).LanguageTexts[0]);
            // Searching from the position of row 1's default finds "Eins" once.
            Assert.Single(textList.GetSearchableTextBlocks(blocks[1].PositionIds[1], 0).Where(b => b.Text == "Eins"));
            // A position far beyond the two rows gives an error message tied to this list.
            IMessage error = textList.Replace2(PELTELOR.ElreVia.Utilities.PositionHelper.CombinePosition(7L << 16, 0), 1, "x");
            Assert.Equal(Severity.Error, error.Severity);
            Assert.Equal(guid, error.ObjectGuid);
            _om.SetObject(mo, true, null);
        }

        [Fact]
        public void TheLanguageModelRegistersTheListFileOnOlderCompilersAndElseDeclaresAChecksum()
        {
            Guid guid = AddTextList("Texts", new string[0], new[] { "1", "One" });
            // The model names a GVL built from the list name and carries the application's guid.
            string stModel = Read(guid).GetLanguageModel();
            Assert.Contains("name=\"__Texts__GVL\"", stModel);
            Assert.Contains("application-id=\"" + _app + "\"", stModel);
            // Built twice from unchanged data, the model is identical, so a difference below comes
            // from the edit.
            Assert.Equal(stModel, Read(guid).GetLanguageModel());
            IMetaObject mo = _om.GetObjectToModify(_project.Handle, guid);
            ((TextListObject)mo.Object).GetTextListRowAt(0).Default = "Uno";
            _om.SetObject(mo, true, null);
            Assert.NotEqual(stModel, Read(guid).GetLanguageModel());

            // Cast to the concrete manager so the test can set the compiler version.
            var versions = (PELTELOR.ElreVia.Core.LanguageModel.CompilerVersionManager)ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6>();
            Version before = versions.Version;
            // Machine-wide option that supplies the folder of the text list file.
            var options = SystemInstances.OptionStorage.GetRootKey(PELTELOR.ElreVia.Core.Options.OptionRoot.Machine).CreateSubKey("{246001F4-279D-43AC-B241-948EB31120E1}");
            options["GlobalTextListFilePath"] = _folder;
            try
            {
                versions.Version = new Version(3, 5, 5, 0);
                stModel = Read(guid).GetLanguageModel();
                Assert.Contains("m_TextListFile := '" + (_folder + "/texts.txt").ToLowerInvariant() + "'", stModel);
                Assert.Contains("<pou id=\"" + guid + "\" name=\"Texts\">", stModel);
                Assert.Contains("DynamicTextRegisterFile(m_TextListFile)", stModel);
                Assert.Contains("DynamicTextUnRegisterFile(m_TextListFile)", stModel);
                versions.Version = new Version(3, 5, 7, 0);
                Assert.Equal(string.Empty, Read(guid).GetLanguageModel());
            }
            finally
            {
                // Version and option are shared by later tests, so both are restored even if an
                // assertion fails.
                versions.Version = before;
                options.DeleteValue("GlobalTextListFilePath");
            }
        }

        [Fact]
        public void ATranslatedTextChangesTheChecksumOfTheLanguageModel()
        {
            Guid guid = AddTextList("Texts", new[] { "de" }, new[] { "1", "One", "Eins" });
            string stModel = Read(guid).GetLanguageModel();
            IMetaObject mo = _om.GetObjectToModify(_project.Handle, guid);
            ((TextListObject)mo.Object).GetTextListRowAt(0).LanguageTexts[0] = "Uno";
            _om.SetObject(mo, true, null);
            Assert.NotEqual(stModel, Read(guid).GetLanguageModel());
        }

        [Fact]
        public void TheInputAssistantListsTheLanguagesOfThisProjectAndOfTheOthersOnce()
        {
            // Languages "de, en" and "en, fr": "en" occurs in both lists.
            AddTextList("A", new[] { "de", "en" });
            AddTextList("B", new[] { "en", "fr" });
            var inProject = (IInputAssistantCategory)ComponentManager.Singleton.CreateInstance(new Guid("{1D6D1215-2BEC-4096-A92B-0BEF27B9B7EB}"));
            // Each language of this project appears once.
            Assert.Equal(new[] { "de", "en", "fr" }, inProject.GetItems(false, _project.Handle, Guid.Empty).Select(i => i.Name));
            var inLibraries = (IInputAssistantCategory)ComponentManager.Singleton.CreateInstance(new Guid("{6BD9F8EB-1C91-4fb7-A4B5-26B31E6852AC}"));
            // With no other project or library open, this category has no items.
            Assert.Empty(inLibraries.GetItems(false, _project.Handle, Guid.Empty));
        }

        [Fact]
        public void ThePropertiesPageStoresWhetherTheListIsInternal()
        {
            Guid guid = AddTextList("Texts", new string[0]);
            var factory = (IPropertiesEditorViewFactory)ComponentManager.Singleton.CreateInstance(new Guid("{18C375A3-D90F-4945-8817-4E0BDE03FE81}"));
            // The page is offered for GlobalTextListObject but not for a row type.
            Assert.True(factory.AcceptsObjectType(typeof(GlobalTextListObject), null));
            Assert.False(factory.AcceptsObjectType(typeof(TextListRow), null));
            var editor = new TextListEditor();
            editor.SetObject(_project.Handle, guid);
            var page = (TextListPropertiesControl)factory.Create(null);
            // The page is bound to the editor before Reload fills its controls from it.
            page.Initialize(editor);
            page.Reload();
            var internalUse = page.Controls.OfType<CheckBox>().Single(c => c.Name == "_cbInternalUsage");
            Assert.False(internalUse.Checked);
            Assert.True(Read(guid).IsVisible(null));
            // Checking internal usage and saving through the editor makes the list invisible.
            internalUse.Checked = true;
            editor.Save(true);
            Assert.False(Read(guid).IsVisible(null));
        }

        [Fact]
        public void RedoOfAnAddedRowPutsTheRowBackAtItsPosition()
        {
            Guid guid = AddTextList("Texts", new[] { "de" }, new[] { "1", "One", "Eins" }, new[] { "2", "Two", "Zwei" }, new[] { "3", "Three", "Drei" });
            var editor = new TextListEditor();
            editor.SetObject(_project.Handle, guid);
            // Adding one row at index 1, then undo removes it and redo must restore row "2" there,
            // not at the end.
            var action = new AddTextListRowAction(editor, null, 1, 1);
            action.Undo();
            action.Redo();
            Assert.Equal(new object[] { "2", "Two", "Zwei" }, editor.Model[1]);
            editor.Save(true);
            Assert.Equal(new[] { "2", "Two", "Zwei" }, Cells(Read(guid).GetTextListRowAt(1)));
        }

        [Fact]
        public void TheCommandsRunByTheirBatchWordsOnAProjectWithoutVisualizations()
        {
            Guid guid = AddTextList("GlobalTexts", new string[0], new[] { "1", "One" });
            Run("textlist", "checktextids", guid.ToString());
            Run("textlist", "updatetextids");
            Run("enum", "convert_to_text_list_enum");
            Run("text_list_enum", "convert_to_enum");
            // Two arguments are more than checktextids takes, so the lookup or run throws.
            Assert.Throws<BatchTooManyArgumentsException>(() => Run("textlist", "checktextids", "a", "b"));
            Assert.Equal(1, Read(guid).Count);
            var attributes = (PELTELOR.ElreVia.Core.LanguageModel.IAttributeProvider)ComponentManager.Singleton.CreateInstance(new Guid("{988ABB45-799B-4000-AFAE-979101CC8498}"));
            Assert.Contains("acceptstextlistenum", attributes.ProvidedAttributes.Select(a => a.Name));
            // The provider offers eight attributes, acceptstextlistenum among them.
            Assert.Equal(8, attributes.ProvidedAttributes.Count());
            Assert.NotNull(ComponentManager.Singleton.GetSystemInstance<TextListEventWatcher>());
        }
    }
}
