/*
 * Integration tests for variable declarations kept in global variable lists of a real project. The
 * constructor creates a project in a temporary folder, with a top object and an application below
 * it. AddList puts a list with a given declaration text below that application, and Declaration
 * reads the list's text declaration back through the object manager. Each test changes a
 * declaration, saves, closes and reopens the project, then checks the text and the line ids that
 * were kept.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace Tests.P037
{
    /// <summary>Declarations of global variable lists (059) in a project of the engine, as the object manager keeps them.</summary>
    [Collection("Projects of the engine")]
    public class DeclarationInProjectTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "037-" + Guid.NewGuid().ToString("N"));
        readonly IObjectManager _om = SystemInstances.ObjectMgr;
        readonly Guid _application;
        /// <summary>
        /// This field is writable because reopening replaces it, and Dispose closes whichever
        /// instance is current.
        /// </summary>
        internal IProject Project;

        public DeclarationInProjectTests()
        {
            Directory.CreateDirectory(_folder);
            Project = SystemInstances.Engine.Projects.CreateProject(_folder, "Declarations.project", new Guid[0]);
            Guid plcLogic = Add(Guid.Empty, "Plc Logic", (IObject)ComponentManager.Singleton.CreateInstance(new Guid("{40b404f9-e5dc-42c6-907f-c89f4a517386}")));
            _application = Add(plcLogic, "App", Create("{ECADC42E-716E-4ff3-A93C-0CD143F9743F}"));
        }

        static IObject Create(string stFactoryGuid)
        {
            // Only factory guids work here, because the created component is cast to
            // IObjectFactory.
            return ((IObjectFactory)ComponentManager.Singleton.CreateInstance(new Guid(stFactoryGuid))).Create();
        }

        Guid Add(Guid parent, string stName, IObject obj)
        {
            return _om.AddObject(Project.Handle, parent, Guid.NewGuid(), obj, stName, -1);
        }

        public void Dispose()
        {
            if (Project != null)
                Project.Close();
            Directory.Delete(_folder, true);
        }

        /// <summary>A global variable list of the application with that declaration.</summary>
        internal Guid AddList(string stName, string stDeclaration)
        {
            // The list's Interface is cast to ITextVarDeclObject so its text document can be
            // filled before the list is added to the project.
            IObject gvl = Create("{B4E7A1D2-5C93-4F68-8A0B-6D2E91C47F35}");
            ((ITextVarDeclObject)((IGVLObject)gvl).Interface).TextDocument.Text = stDeclaration;
            return Add(_application, stName, gvl);
        }

        internal ITextVarDeclObject Declaration(Guid list)
        {
            return (ITextVarDeclObject)((IGVLObject)_om.GetObjectToRead(Project.Handle, list).Object).Interface;
        }

        [Fact]
        public void ARenamedPOUsHeaderKeepsTheNewNameThroughSaveAndReopen()
        {
            // The POU is added at the top level and renamed through the object manager. After
            // reopening, both the object name and the PROGRAM header in the declaration text must
            // read New.
            Guid pou = Add(Guid.Empty, "Old", Tests.P089.POUObjectTests.CreatePOU("PROGRAM Old\nVAR\nEND_VAR\n", PELTELOR.ElreVia.POUObject.POULevel.Program));
            _om.RenameObject(Project.Handle, pou, "New");
            string path = Project.Path;
            Assert.True(Project.Save());
            Project.Close();
            Project = SystemInstances.Engine.Projects.OpenProject(path);
            IMetaObject read = _om.GetObjectToRead(Project.Handle, pou);
            Assert.Equal("New", read.Name);
            Assert.Equal("PROGRAM New\nVAR\nEND_VAR\n", ((ITextVarDeclObject)((PELTELOR.ElreVia.POUObject.IPOUObject)read.Object).Interface).TextDocument.Text);
        }

        [Fact]
        public void ADeclarationMadeInAListOfTheProjectIsSavedWithItAndReadBack()
        {
            Guid list = AddList("GVL", "VAR_GLOBAL\nEND_VAR\n");
            IMetaObject meta = _om.GetObjectToModify(Project.Handle, list);
            ((IVarDeclObject2)((IGVLObject)meta.Object).Interface).Declare(new VarDeclObjectTests.Declaration { Name = "xStart", Type = "BOOL", Scope = VarDeclarationScope.Global });
            _om.SetObject(meta, true);
            // The ids of all four lines are taken before saving. They must be the same after
            // reopening, and all distinct.
            long[] ids = Enumerable.Range(0, 4).Select(Declaration(list).TextDocument.GetLineId).ToArray();

            string path = Project.Path;
            Assert.True(Project.Save());
            Project.Close();
            Project = SystemInstances.Engine.Projects.OpenProject(path);

            ITextVarDeclObject read = Declaration(list);
            // Declare writes the variable inside the existing VAR_GLOBAL block, indented by a tab
            // and with no space before the colon.
            Assert.Equal("VAR_GLOBAL\n\txStart: BOOL;\nEND_VAR\n", read.TextDocument.Text);
            Assert.Equal(ids, Enumerable.Range(0, 4).Select(read.TextDocument.GetLineId));
            Assert.Equal(4, ids.Distinct().Count());
        }
    }
}
