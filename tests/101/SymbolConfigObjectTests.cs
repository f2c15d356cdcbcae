/*
 * Tests the symbol configuration object: how its position messages are saved, how it finds the
 * variable access library among referenced library names, its attribute name filters and how used
 * signatures are written back. Full compiles of test projects then check the generated symbol
 * code, the XML export, the comment options and the insertion of the library into a library
 * manager. Compile tests share engine state through the object manager and CompileContext, so each
 * removes its application's compile context in a finally block. Tests that change the compiler
 * version set it back the same way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.LanguageModel.Compiler;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Utilities;
using Tests.P034;
using Tests.P089;
using Xunit;

namespace Tests.P101
{
    /// <summary>The symbol configuration: its messages, the rules its generation and watcher rest on.</summary>
    [Collection("Projects of the engine")]
    public class SymbolConfigObjectTests
    {
        [Fact]
        public void AGenerationMessageIsSavedWithItsPositionAndReadBackUnderItsCategory()
        {
            // The category comes from the component manager by its type guid. A non-empty Text
            // shows that it can be created and named without any project.
            var category = (IMessageCategory)ComponentManager.Singleton.CreateInstance(new Guid("{87900B29-3BF1-4e32-B06A-0299EFA990A6}"));
            Assert.False(string.IsNullOrEmpty(category.Text));

            Guid objectGuid = Guid.NewGuid();
            // The arguments are, in order: text, object guid, project handle 3, position 120,
            // position offset 4, length 7 and severity. The asserts below read each one back from
            // the copy.
            var read = ApplicationObjectTests.SaveAndReadBack(new SymbolConfigurationMessageWithPosition("bad type", objectGuid, 3, 120, 4, 7, Severity.Warning));

            Assert.Equal("bad type", read.Text);
            Assert.Equal(Severity.Warning, read.Severity);
            Assert.Equal(objectGuid, read.ObjectGuid);
            Assert.Equal(3, read.ProjectHandle);
            Assert.Equal(120, read.Position);
            Assert.Equal(4, read.PositionOffset);
            Assert.Equal(7, read.Length);
        }

        [Fact]
        public void TheVariableAccessLibraryIsFoundInAnyVersionAndExactlyOnlyInItsOwn()
        {
            bool found;
            // A null list, or a list with no entry of that library, gives null.
            Assert.Null(SymbolConfigObject.FindCorrelatingLibIf(SymbolConfigObject.IECVARACCESS_LIB, null, out found));
            Assert.Null(SymbolConfigObject.FindCorrelatingLibIf(SymbolConfigObject.IECVARACCESS_LIB, new[] { "Standard, 3.5.9.0 (System)" }, out found));

            string older = "IecVarAccess, 3.3.1.10 (System)";
            // An entry with the same library name in another version is returned as written in the
            // list. Found stays false, which tells that match apart from the exact entry.
            Assert.Equal(older, SymbolConfigObject.FindCorrelatingLibIf(SymbolConfigObject.IECVARACCESS_LIB, new[] { "Standard, 3.5.9.0 (System)", older }, out found));
            Assert.False(found);

            // Found turns true only when the list holds the constant itself.
            SymbolConfigObject.FindCorrelatingLibIf(SymbolConfigObject.IECVARACCESS_LIB, new[] { SymbolConfigObject.IECVARACCESS_LIB }, out found);
            Assert.True(found);
        }

        [Fact]
        public void TheAttributeFilterLetsAllTheListedOrNoNamesPass()
        {
            var config = new SymbolConfigObject();
            // Type 0 passes any name, whatever the list holds.
            Assert.True(config.GetMatcherForFilterType(0, "")("anything"));
            // Type 1 splits the list on semicolons and commas and trims the spaces. Here that
            // gives OPC, unit and range, so "unit" passes and "other" does not.
            Predicate<string> listed = config.GetMatcherForFilterType(1, "OPC; unit ,range");
            Assert.True(listed("unit"));
            Assert.True(listed("OPC"));
            Assert.False(listed("other"));
            // Type 2 passes nothing, even a name in its own list.
            Assert.False(config.GetMatcherForFilterType(2, "unit")("unit"));

            // Without OPC UA no attributes go into the symbols.
            config.SymbolAttributeFilterType = 0;
            // With SupportOPCUA off, the effective type reads 2 although 0 was set. Switching it
            // on lets the set 0 show through.
            Assert.Equal(2, config.EffectiveSymbolAttributeFilterType);
            config.SupportOPCUA = true;
            Assert.Equal(0, config.EffectiveSymbolAttributeFilterType);
        }

        [Fact]
        public void TheUsedConfigurationIsStoredBackIntoTheObject()
        {
            var config = new SymbolConfigObject();
            // The table holds two entries. Null entries are enough for a count check.
            var used = new SymbolConfigSignatureTable(new List<ISymbolConfigSignature> { null, null });
            config.SelectedSignatures.Add(null);

            // Updating replaces the object's list instead of appending to it, so one entry becomes
            // two, not three.
            used.UpdateCollection(config.SelectedSignatures);
            Assert.Equal(2, config.SelectedSignatures.Count);

            // A table built from the list and written back into that same list keeps it at 2,
            // neither emptied nor doubled.
            new SymbolConfigSignatureTable(config.SelectedSignatures).UpdateCollection(config.SelectedSignatures);
            Assert.Equal(2, config.SelectedSignatures.Count);
        }

        /// <summary>
        /// The type guid of the factory whose Create returns a SymbolConfigObject. It is internal
        /// so other tests can add the configuration the same way.
        /// </summary>
        internal const string FACTORY = "{8C9F1F5D-52B4-4D7E-9F0B-2E6C8A3D1B47}";

        /// <summary>
        /// A symbol configuration added by its factory to an application with a program: the
        /// compile of the application adds the symbol code of the configured variables to the
        /// compile and writes their XML beside the project.
        /// </summary>
        [Fact]
        public void TheCompileOfTheApplicationGeneratesTheSymbolCodeOfTheConfiguredVariables()
        {
            SystemInstances.Engine.Initialize();
            IObjectManager om = SystemInstances.ObjectMgr;
            Guid app = Guid.Empty;
            using (var project = new TestProject())
            {
                try
                {
                    // The compile needs this tree: a PLC logic object at the root, an application
                    // from its factory below it, and a program with three variables. Only two of
                    // those variables are configured below.
                    Guid logic = om.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), (IObject)ComponentManager.Singleton.CreateInstance(new Guid("{40b404f9-e5dc-42c6-907f-c89f4a517386}")), "Plc Logic", -1);
                    app = om.AddObject(project.Handle, logic, Guid.NewGuid(), ((IObjectFactory)ComponentManager.Singleton.CreateInstance(new Guid("{ECADC42E-716E-4ff3-A93C-0CD143F9743F}"))).Create(), "App", -1);
                    var pou = POUObjectTests.CreatePOU("PROGRAM PLC_PRG\nVAR\n\tcount : INT;\n\tflag : BOOL;\n\tspare : DINT;\nEND_VAR\n", POULevel.Program);
                    ((PELTELOR.ElreVia.STObject.ISTImplementationObject)pou.Implementation).TextDocument.Text = "count := count + 1;";
                    om.AddObject(project.Handle, app, Guid.NewGuid(), pou, "PLC_PRG", -1);

                    var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(new Guid(FACTORY));
                    // The factory has to accept the application as parent before the configuration
                    // is added under it.
                    Assert.True(factory.AcceptsParentObject(om.GetObjectToRead(project.Handle, app).Object));
                    var config = (SymbolConfigObject)factory.Create();
                    // Count is configured Read/ReadWrite and flag Read/ReadWrite, and spare is
                    // left out. The asserts show that the first access of each pair is what
                    // reaches the code and the XML.
                    config.SelectedSignatures.Add(new SymbolConfigSignature("PLC_PRG", Guid.Empty, null, new ISymbolConfigVariable[] {
                        new SymbolConfigVariable("count", "INT", SymbolAccess.ReadWrite, SymbolAccess.ReadWrite, default(Operator)),
                        new SymbolConfigVariable("flag", "BOOL", SymbolAccess.Read, SymbolAccess.ReadWrite, default(Operator)) }));
                    Guid guid = om.AddObject(project.Handle, app, Guid.NewGuid(), config, "Symbols", -1);
                    // ObjectCreated runs only after AddObject has given the configuration its guid
                    // in the tree.
                    factory.ObjectCreated(project.Handle, guid);

                    project.Project.ActiveApplication = app;
                    Assert.True(((ILanguageModelManager9)SystemInstances.LanguageModelMgr).Compile(app));
                    // The code registers each configured variable with its type and access (3 read and
                    // write, 1 read only) at its address; the variable left out is not exported.
                    string code = CompileContext.Find(app).LateLanguageModels.Single();
                    Assert.Contains("__Symbols.T_INT._typeClass := IecVarAccessLibrary.IBaseLibrary.TypeClass.TYPE_INT;", code);
                    Assert.Contains("__Symbols.__PLC_PRG_Vars[0]._pstName := ADR('count');\n\t__Symbols.__PLC_PRG_Vars[0]._ITypeDesc := __Symbols.T_INT;\n\t__Symbols.__PLC_PRG_Vars[0]._accessRights := 3;\n\t__Symbols.__PLC_PRG_Vars[0]._pAddress := ADR(PLC_PRG.count);", code.Replace("\r\n", "\n"));
                    Assert.Contains("__Symbols.__PLC_PRG_Vars[1]._accessRights := 1;\n\t__Symbols.__PLC_PRG_Vars[1]._pAddress := ADR(PLC_PRG.flag);", code.Replace("\r\n", "\n"));
                    Assert.DoesNotContain("spare", code);

                    // The XML is written into the project's folder, named from the project and the
                    // application.
                    string xml = File.ReadAllText(Path.Combine(Path.GetDirectoryName(project.Project.Path), "Test.App.xml"));
                    Assert.Contains("<Node name=\"count\" type=\"T_INT\" access=\"ReadWrite\" />", xml);
                    Assert.Contains("<Node name=\"flag\" type=\"T_BOOL\" access=\"ReadOnly\" />", xml);
                    Assert.DoesNotContain("spare", xml);

                    // The configuration is saved with the project and read back.
                    project.SaveAndReopen();
                    // After the reopen, the variables come back in their configured order and flag
                    // keeps its Read access.
                    var read = (SymbolConfigObject)om.GetObjectToRead(project.Handle, guid).Object;
                    Assert.Equal(new[] { "count", "flag" }, read.SelectedSignatures.Single().Variables.Select(v => v.Name));
                    Assert.Equal(SymbolAccess.Read, read.SelectedSignatures.Single().Variables.Last().Access);
                }
                finally
                {
                    // Runs even when an assert fails, so no compiled application carries over into
                    // later tests.
                    CompileContext.Remove(app);
                }
            }
        }

        /// <summary>
        /// Comments go to the runtime with the variables; a type's comment goes with them only with
        /// the type node comments option, else the type of an exported block instance is described
        /// without attributes.
        /// </summary>
        [Fact]
        public void ATypesCommentGoesToTheRuntimeOnlyWithTheTypeNodeCommentsOption()
        {
            SystemInstances.Engine.Initialize();
            IObjectManager om = SystemInstances.ObjectMgr;
            Guid app = Guid.Empty;
            using (var project = new TestProject())
            {
                try
                {
                    app = project.AddApplication();
                    project.AddPOU(app, "FB_Count", "{attribute 'comment' := 'Counts the cycles'}\nFUNCTION_BLOCK FB_Count\nVAR_OUTPUT\n\tcount : INT;\nEND_VAR\n", "count := count + 1;");
                    project.AddPOU(app, "PLC_PRG", "PROGRAM PLC_PRG\nVAR\n\tcounter : FB_Count;\nEND_VAR\n", "counter();");
                    var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(new Guid(FACTORY));
                    var config = (SymbolConfigObject)factory.Create();
                    config.SupportOPCUA = true;
                    // Comments and type node attributes are on, but type node comments are off.
                    // That is why the first compile keeps the block's comment out.
                    config.ContentFeatureFlags = (int)(SymbolConfigContentFeatureFlags.IncludeIecComments | SymbolConfigContentFeatureFlags.IncludeTypeNodeAttributes);
                    config.SelectedSignatures.Add(new SymbolConfigSignature("PLC_PRG", Guid.Empty, null, new ISymbolConfigVariable[] {
                        new SymbolConfigVariable("counter", "FB_Count", SymbolAccess.Read, SymbolAccess.ReadWrite, default(Operator)) }));
                    Guid guid = om.AddObject(project.Handle, app, Guid.NewGuid(), config, "Symbols", -1);
                    factory.ObjectCreated(project.Handle, guid);

                    Assert.True(((ILanguageModelManager9)SystemInstances.LanguageModelMgr).Compile(app));
                    string code = CompileContext.Find(app).LateLanguageModels.Single();
                    // The block instance is described by a struct type descriptor named T_ plus
                    // its type name.
                    Assert.Contains("T_FB_Count : IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Struct2;", code);
                    Assert.DoesNotContain("Counts the cycles", code);

                    // The flag is changed through GetObjectToModify and SetObject, so the second
                    // compile works on the stored, changed object.
                    IMetaObject mo = om.GetObjectToModify(project.Handle, guid);
                    ((SymbolConfigObject)mo.Object).ContentFeatureFlags |= (int)SymbolConfigContentFeatureFlags.IncludeTypeNodeComments;
                    om.SetObject(mo, true, null);
                    Assert.True(((ILanguageModelManager9)SystemInstances.LanguageModelMgr).Compile(app));
                    // With the option on, the comment appears in the code as an attribute text.
                    Assert.Contains("'comment:=Counts the cycles'", CompileContext.Find(app).LateLanguageModels.Single());
                }
                finally
                {
                    CompileContext.Remove(app);
                }
            }
        }

        [Fact]
        public void TheCompileInsertsTheVariableAccessLibraryIntoTheApplicationsLibraryManager()
        {
            SystemInstances.Engine.Initialize();
            IObjectManager om = SystemInstances.ObjectMgr;
            // The library manager instance into which the test's own repository is inserted and
            // later removed.
            var manager = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.IManagedLibraryManager11>();
            // A new folder per run holds the repository. It starts empty, so the first compile
            // cannot find the library.
            string stFolder = Path.Combine(Path.GetTempPath(), "101-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(stFolder, "Repository"));
            var repository = manager.InsertRepository(0, Path.Combine(stFolder, "Repository"), "Tests101");
            Guid app = Guid.Empty;
            // The console writer is swapped so the warning can be read. The original writer is
            // restored in finally.
            TextWriter console = Console.Out;
            var output = new StringWriter();
            try
            {
                using (var project = new TestProject())
                {
                    app = project.AddApplication();
                    Guid libMan = om.AddObject(project.Handle, app, Guid.NewGuid(), new PELTELOR.ElreVia.LibManObject.LibManObject(), "Library Manager", -1);
                    project.AddPOU(app, "PLC_PRG", "PROGRAM PLC_PRG\nVAR\n\tcount : INT;\nEND_VAR\n", "count := count + 1;");
                    var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(new Guid(FACTORY));
                    factory.ObjectCreated(project.Handle, om.AddObject(project.Handle, app, Guid.NewGuid(), factory.Create(), "Symbols", -1));
                    Console.SetOut(output);
                    // Not installed: the configuration warns and the library manager stays as it is.
                    Assert.True(((ILanguageModelManager9)SystemInstances.LanguageModelMgr).Compile(app));
                    Assert.Contains("The library IecVarAccess, 3.3.1.20 (System) is not installed.", output.ToString());
                    // The warning leaves the library manager object without any library.
                    Assert.Empty(((PELTELOR.ElreVia.LibManObject.ILibManObject)om.GetObjectToRead(project.Handle, libMan).Object).GetAllLibraries(false));

                    // Installs a library with the name, version and company from the warning into
                    // the test repository. The next compile then inserts it into the library
                    // manager, marked as a system library.
                    manager.InstallLibrary(repository, Tests.P072.Libraries.Make(stFolder, "IecVarAccess.library", "IecVarAccess", "3.3.1.20", "System"), false);
                    Assert.True(((ILanguageModelManager9)SystemInstances.LanguageModelMgr).Compile(app));
                    var item = ((PELTELOR.ElreVia.LibManObject.ILibManObject)om.GetObjectToRead(project.Handle, libMan).Object).GetAllLibraries(false).Single();
                    Assert.Equal(SymbolConfigObject.IECVARACCESS_LIB, item.Name);
                    Assert.True(item.SystemLibrary);
                }
            }
            finally
            {
                // The console is restored first, and the repository is removed before its folder
                // is deleted.
                Console.SetOut(console);
                CompileContext.Remove(app);
                manager.RemoveRepository(repository, false);
                Directory.Delete(stFolder, true);
            }
        }

        [Fact]
        public void WithoutACompiledApplicationNoSymbolCodeIsGenerated()
        {
            SystemInstances.Engine.Initialize();
            var config = new SymbolConfigObject();
            bool bRunStart;
            SymbolConfigSignatureTable usedSignatures, usedTypes;

            // The object is not placed under any compiled application. No code comes back and the
            // run-start flag stays false, yet the used signature table is still handed back.
            Assert.Null(config.GenerateLanguageModelAndXmlExportFile(out bRunStart, out usedSignatures, out usedTypes));
            Assert.False(bRunStart);
            Assert.NotNull(usedSignatures);
        }

        [Fact]
        public void AnOlderCompilerGetsTheLegacyBitOfAnExecutableLeaf()
        {
            // The concrete manager is used because the test has to set Version.
            var versions = (CompilerVersionManager)ComponentManager.Singleton.GetSystemInstance<ICompilerVersionManager6>();
            Version before = versions.Version;
            using (new TestProject())
            {
                try
                {
                    versions.Version = new Version(3, 5, 9, 0);
                    Assert.StartsWith("16#80000000002 ", PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen.NamespaceFlagFormatter.GetIecRepresentation(
                        PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen.NamespaceNodeFlags.ExportedExecutableVariable));
                }
                finally
                {
                    // Restoring in finally keeps the changed version out of later tests.
                    versions.Version = before;
                }
            }
        }
    }
}
