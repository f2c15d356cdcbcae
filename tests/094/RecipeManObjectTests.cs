/*
 * Covers the recipe manager and its recipe definitions inside a project the engine builds in a
 * temporary folder. The tests cover the storage round trip, type checking into the message
 * storage, the generated language model, reading recipe files, a batch command and placement
 * rules. The constructor adds a device from a description file, a Plc Logic object below it and an
 * application below that. AddDefinition then places a manager below the application, and below the
 * manager a definition with two variables and one recipe. Objects come from factories or types
 * looked up by Guid through the component manager.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RecipeManObject;
using Xunit;

namespace Tests.P094
{
    /// <summary>The recipe manager and its recipe definitions in a project of the engine.</summary>
    [Collection("Projects of the engine")]
    public class RecipeManObjectTests : IDisposable
    {
        const string RECIPEMANAGER = "{09ECC42E-586D-4A08-932F-5BDCAC20BB55}";
        const string RECIPEMANAGERFACTORY = "{E0FF89FC-3462-44FD-9A21-620B3680F5E6}";
        const string RECIPEDEFINITIONFACTORY = "{9A012DC5-D96A-468E-B79B-735DAE2DBD47}";
        /// <summary>
        /// Each test instance gets its own folder, so projects of different tests never share
        /// files.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "094-" + Guid.NewGuid().ToString("N"));
        readonly IObjectManager _om = SystemInstances.ObjectMgr;
        readonly Guid _app;
        IProject _project;

        public RecipeManObjectTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            Guid device = _om.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(),
                PELTELOR.ElreVia.DeviceObject.GenericDeviceObject.FromDescription(Path.Combine(Tests.P021.CANopenEditorTests.DataFolder, "Manager.devdesc.xml")), "Device", -1);
            Guid plcLogic = Add(device, "Plc Logic", "{40b404f9-e5dc-42c6-907f-c89f4a517386}");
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
            // The Guid may name a factory, whose Create builds the object, or an object type whose
            // instance is the object itself; anything else fails the cast.
            IObject obj = created is IObjectFactory ? ((IObjectFactory)created).Create() : (IObject)created;
            return _om.AddObject(_project.Handle, parent, Guid.NewGuid(), obj, stName, -1);
        }

        Guid AddDefinition(out Guid recipeManager)
        {
            recipeManager = Add(_app, "Recipe Manager", RECIPEMANAGERFACTORY);
            Guid definition = Add(recipeManager, "Recipes", RECIPEDEFINITIONFACTORY);
            // Edits go to the object fetched for modification and only reach the project when
            // SetObject commits it below.
            IMetaObject mo = _om.GetObjectToModify(_project.Handle, definition);
            var rdo = (RecipeDefinitionObject)mo.Object;
            foreach (string stName in new[] { "GVL.iSpeed", "GVL.rTemp" })
            {
                IRecipeVariable variable = rdo.CreateVariable();
                variable.VariableName = stName;
                rdo.Variables.Add(variable);
            }
            // The recipe is created after both variables exist; its value at index 0 is set to
            // "100" and read back at the same index after reopening.
            IRecipe recipe = rdo.CreateRecipe("Fast");
            rdo.Recipes.Add(recipe);
            recipe.RecipeValues[0].Value = "100";
            _om.SetObject(mo, true);
            return definition;
        }

        [Fact]
        public void ARecipeDefinitionBelowARecipeManagerIsSavedAndReadBack()
        {
            Guid recipeManager;
            Guid definition = AddDefinition(out recipeManager);
            string path = _project.Path;
            Assert.True(_project.Save());
            // Closing and reopening makes the later reads come from the saved file instead of from
            // memory.
            _project.Close();
            _project = SystemInstances.Engine.Projects.OpenProject(path);

            Assert.IsType<RecipeManObject>(_om.GetObjectToRead(_project.Handle, recipeManager).Object);
            var rdo = (RecipeDefinitionObject)_om.GetObjectToRead(_project.Handle, definition).Object;
            Assert.Equal(new[] { "GVL.iSpeed", "GVL.rTemp" }, Enumerable.Range(0, rdo.Variables.Count).Select(i => rdo.Variables[i].VariableName));
            IRecipe recipe = rdo.Recipes[0];
            Assert.Equal("Fast", recipe.Name);
            Assert.Equal("100", recipe.RecipeValues[0].Value);
        }

        [Fact]
        public void TheCheckerReportsEachVariableWhoseTypeIsUnknown()
        {
            Guid recipeManager;
            Guid definition = AddDefinition(out recipeManager);
            var checker = (IRecipeDefinitionChecker)ComponentManager.Singleton.CreateInstance(new Guid("{DBF6C8D6-C40C-4161-84B3-AAE0B8211B27}"));
            var rdo = (RecipeDefinitionObject)_om.GetObjectToRead(_project.Handle, definition).Object;
            // Nothing in the project declares GVL.iSpeed or GVL.rTemp, so both variable types stay
            // T_INVALID.
            Assert.Equal(TypeClass.T_INVALID, rdo.Variables[0].Type);
            // Clearing the category first means the count of two below comes only from this check:
            // one message per variable.
            SystemInstances.MessageStorage.ClearMessages(APEnvironment.RecipeMessageCategory);
            Assert.False(checker.CheckForInvalidTypesToMessageStorage(rdo));
            IMessage[] messages = SystemInstances.MessageStorage.GetMessages(APEnvironment.RecipeMessageCategory);
            Assert.Equal(2, messages.Length);
            Assert.All(messages, m => Assert.Equal(definition, m.ObjectGuid));
            // The second message's position resolves back to the second variable and to its type
            // part.
            ISourcePositionInfo position = rdo.SourcePositionHelper.GetPositionInfo(messages[1].Position);
            Assert.Same(rdo.Variables[1], position.Variable);
            Assert.Equal(VariablePositionInfo.Type, position.VariableDetails);
        }

        [Fact]
        public void TheDefinitionGivesItsFunctionBlockAndTheManagerItsPools()
        {
            Guid recipeManager;
            Guid definition = AddDefinition(out recipeManager);
            string definitionModel = ((ILanguageModelProvider)_om.GetObjectToRead(_project.Handle, definition).Object).GetLanguageModel();
            // The function block's name is the definition's object name, Recipes, followed by
            // _RecipeDefFB.
            Assert.Contains("FUNCTION_BLOCK Recipes_RecipeDefFB", definitionModel);
            string managerModel = ((ILanguageModelProvider)_om.GetObjectToRead(_project.Handle, recipeManager).Object).GetLanguageModel();
            Assert.Contains("Recipes_RecipeDefFB", managerModel);
        }

        [Fact]
        public void AfterAnOnlineChangeOfCodeOnlyTheManagerUnlocksItsCommandsBeforeItReturns()
        {
            Guid recipeManager;
            AddDefinition(out recipeManager);
            string managerModel = ((ILanguageModelProvider)_om.GetObjectToRead(_project.Handle, recipeManager).Object).GetLanguageModel();
            // The pattern accepts any non-space expression before the dereference, so it only pins
            // the unlock assignment and the RETURN inside the bOnlyCodeChanged branch.
            Assert.Matches(@"IF bOnlyCodeChanged THEN\s+\S+\^\.s_bRecipeManagerLocked := FALSE;\s+RETURN;", managerModel);
        }

        [Fact]
        public void ARecipeFileValueWithADollarSignIsReadBackAsWritten()
        {
            var reader = new TextualRecipeStreamReader(new RecipeManagerStorageSettings());
            reader.Initialize(new MemoryStream(System.Text.Encoding.UTF8.GetBytes("GVL.sName:='US$$Total'\r\n")));
            // In the file a doubled dollar sign stands for one, and the quotes stay part of the
            // value, so US$$Total reads back as 'US$Total'.
            Assert.Equal("'US$Total'", reader.ReadEntries().Single().Value);
        }

        [Fact]
        public void UpdateGuidsRunsByItsBatchWordsOnTheRecipeObjects()
        {
            Guid recipeManager;
            AddDefinition(out recipeManager);
            string[] arguments;
            IStandardCommand command = ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(new[] { "recipes", "updateguids" }, out arguments);
            // The command takes no arguments: no words are left over after matching, while one
            // extra word throws.
            command.ExecuteBatch(arguments);
            Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "x" }));
        }

        [Fact]
        public void ARecipeManagerStandsOnceBelowAnApplicationAndDefinitionsBelowIt()
        {
            Guid recipeManager;
            AddDefinition(out recipeManager);
            // A second manager below the same application is refused, and so is a definition
            // placed directly below the application instead of below a manager.
            Assert.Throws<AddObjectConstraintException>(() => Add(_app, "Second", RECIPEMANAGER));
            Assert.Throws<AddObjectConstraintException>(() => Add(_app, "Loose", RECIPEDEFINITIONFACTORY));
            var rdo = new RecipeDefinitionObject();
            // A name with an underscore and a trailing digit is accepted; one that starts with a
            // digit is refused.
            Assert.True(rdo.CheckName("Recipes_1"));
            Assert.False(rdo.CheckName("1Recipes"));
        }
    }
}
