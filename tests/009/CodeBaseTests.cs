/*
 * Tests for several parts of a device-editing library running against the engine: a generic editor
 * that loads an object, tracks whether it is being modified, and then saves or reloads it; an OEM
 * customization XML read through static caches; device binding attributes, grid cell conversion
 * and address and time-zone text helpers; a helper that writes variables into a global variable
 * list; an assembly scan that lists binding types; and a device adapter that reads a bound
 * parameter from a device description. Classes in the "Projects of the engine" collection share
 * the engine's singletons, so xUnit runs them one after another, not in parallel. Each class
 * builds its temporary folder, project, file or device in its constructor and removes it in
 * Dispose, which xUnit calls after every test.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using CodeBase.Customization;
using CodeBase.DeviceBinding;
using CodeBase.Grid;
using CodeBase.Helper;
using CodeBase.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.VarDeclObject;
using Tests.P078;
using Xunit;

namespace Tests.P009
{
    /// <summary>The generic editor on an object of a project of the engine.</summary>
    [Collection("Projects of the engine")]
    public class GenericEditorTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder and Dispose
        /// can delete it recursively without touching another run.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "009-" + Guid.NewGuid().ToString("N"));
        readonly IProject _project;
        readonly Guid _object;

        public GenericEditorTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            // The object is added at the top level of the project with Value 1, so the later
            // values 2 and 3 show which state was saved or reloaded.
            _object = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), new TestObject { Value = 1 }, "Device", -1);
        }

        public void Dispose()
        {
            _project.Close();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Reads the object back through the object manager rather than through the editor, so
        /// assertions on it check what Save actually wrote to the project.
        /// </summary>
        int StoredValue
        {
            get { return ((TestObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, _object).Object).Value; }
        }

        [Fact]
        public void ItSavesWhatWasModifiedAndReloadDropsIt()
        {
            var editor = (GenericEditor)ComponentManager.Singleton.CreateInstance(new Guid("{e137c4cb-9be7-4a99-9e6d-5411ac972df2}"));
            int nSaved = 0;
            // Counts Saved events; the final check expects 2, one for each Save(true), including
            // the save after Reload that writes no new value.
            editor.Saved += (s, e) => nSaved++;
            editor.SetObject(_project.Handle, _object);
            // Until GetObjectToModify is called, the editor hands out an object that is only for
            // reading.
            Assert.False(editor.GetObjectToRead().IsToModify);

            ((TestObject)editor.GetObjectToModify().Object).Value = 2;
            // Asking for the object to modify is what puts the editor into its modify state.
            Assert.True(editor.IsToModify);
            editor.Save(true);
            Assert.Equal(2, StoredValue);
            // After a save the editor holds no MetaObject, so the change below goes through
            // GetObjectToModify again.
            Assert.Null(editor.MetaObject);

            ((TestObject)editor.GetObjectToModify().Object).Value = 3;
            // Reload discards the unsaved 3, so reading gives the stored 2 and the following Save
            // leaves the stored value at 2.
            editor.Reload();
            Assert.Equal(2, ((TestObject)editor.GetObjectToRead().Object).Value);
            editor.Save(true);
            Assert.Equal(2, StoredValue);
            Assert.Equal(2, nSaved);
        }
    }

    /// <summary>The OEM customization file: profiles, tasks and their languages, strings.</summary>
    public class OemTests : IDisposable
    {
        /// <summary>
        /// These language guids are written into the XML below and compared with what GetLanguages
        /// returns.
        /// </summary>
        static readonly Guid ST = new Guid("{6f9dac99-8de1-4efc-8465-68ac443b7d08}");
        static readonly Guid FBD = new Guid("{9d7e3c1a-2a4f-4b8e-9f5d-0c1b2a3d4e5f}");
        readonly string _file = Path.Combine(Path.GetTempPath(), "009-OEM-" + Guid.NewGuid().ToString("N") + ".xml");

        public OemTests()
        {
            // Profile Basic allows other tasks; MainTask has priority 1 and two kinds with
            // FreeWheeling as default; ST is always included, FBD is included only for redundant
            // projects, and ST is excluded only for them; task names matching ^Event\d+$ allow 3
            // instances; there is one en-US string.
            File.WriteAllText(_file,
                "<OEMCustomization><Profiles><Profile Name='Basic' AllowCreateOtherTasks='true'><CommonTasks>" +
                "<Task TaskName='MainTask' ProgramName='MainPrg'><Priority>1</Priority>" +
                "<KindOfTask Default='TaskStateFreeWheeling'>TaskStateCyclic;TaskStateFreeWheeling</KindOfTask>" +
                "<IncludedLanguages><Language>" + ST + "</Language><Language OnlyRedundantProject='true'>" + FBD + "</Language></IncludedLanguages>" +
                "<ExcludedLanguages><Language OnlyRedundantProject='true'>" + ST + "</Language></ExcludedLanguages></Task>" +
                "</CommonTasks><TaskRegularExpressions><Regex MaximumInstances='3'><Expression>^Event\\d+$</Expression></Regex></TaskRegularExpressions>" +
                "</Profile></Profiles><Strings><String Name='Greeting' Language='en-US'>Hello</String></Strings></OEMCustomization>");
            // Clearing the caches makes Oem load this file on its next call instead of reusing
            // content from an earlier test.
            Reset(_file);
        }

        public void Dispose()
        {
            // Restores the default file name and clears the caches again so later users of Oem
            // load that file afresh.
            Reset("OEM.xml");
            File.Delete(_file);
        }

        /// <summary>
        /// Oem keeps its parsed file in the private static fields listed below; setting them to
        /// null with a null target forces a fresh parse, and renaming any of them in Oem makes
        /// GetField return null and the reset throw.
        /// </summary>
        static void Reset(string stFileName)
        {
            Oem.OEMFileName = stFileName;
            foreach (string stField in new[] { "_oem", "_profiles", "_culture" })
                typeof(Oem).GetField(stField, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        [Fact]
        public void ATasksSettingsComeFromItsProfile()
        {
            var task = (Task)Oem.GetTask("Basic", "MainTask");
            Assert.Equal("MainPrg", task.ProgramName);
            // A value that the profile fixes becomes read-only, with that value as its default.
            Assert.True(task.Priority.IsReadOnly);
            Assert.Equal("1", task.Priority.DefaultValue);
            Assert.Equal(KindOfTask.TaskStateFreeWheeling, task.KindOfTask.DefaultValue);
            // The kind check ignores case, and Background is refused because only Cyclic and
            // FreeWheeling are listed for this task.
            Assert.True(task.KindOfTask.ValidadeValue("taskstatecyclic"));
            Assert.False(task.KindOfTask.ValidadeValue(KindOfTask.TaskStateBackground));
            // Interval is not set in the profile, so any valid time literal such as T#10ms is
            // accepted.
            Assert.True(task.Interval.ValidadeValue("T#10ms"));
            Assert.False(task.OnlyOnePou);
            // An unknown task or an unknown profile gives null, and an unknown profile does not
            // allow creating other tasks.
            Assert.Null(Oem.GetTask("Basic", "Other"));
            Assert.Null(Oem.GetTask("Expert", "MainTask"));
            Assert.True(Oem.VerifyAllowCreateOtherTasks("Basic"));
            Assert.False(Oem.VerifyAllowCreateOtherTasks("Expert"));
        }

        [Fact]
        public void LanguagesMarkedForRedundantProjectsCountOnlyThere()
        {
            IWizardObject task = (Task)Oem.GetTask("Basic", "MainTask");
            // Non-redundant: ST is included and FBD, marked for redundant projects only, is
            // skipped. Redundant: FBD is added and ST is excluded, which leaves only FBD.
            Assert.Equal(new[] { ST }, task.GetLanguages(false));
            Assert.Equal(new[] { FBD }, task.GetLanguages(true));
            Assert.True(task.IsValidLanguage(ST, false));
            Assert.False(task.IsValidLanguage(ST, true));
        }

        [Fact]
        public void ATaskNameMatchesARegularExpressionAndStringsFallBackToEnglish()
        {
            // "Event12" matches ^Event\d+$ and gives MaximumInstances 3; "Event" has no digits, so
            // no expression matches and the result is null.
            Assert.Equal(3, Oem.GetRegexTask("Basic", "Event12").MaximumInstances);
            Assert.Null(Oem.GetRegexTask("Basic", "Event"));
            // The only string is en-US, and the test expects it whatever the current culture; a
            // name that is not in the file gives null.
            Assert.Equal("Hello", Oem.GetString("Greeting"));
            Assert.Null(Oem.GetString("Farewell"));
        }
    }

    /// <summary>Rules the device binding pages rest on.</summary>
    [Collection("Projects of the engine")]
    public class DeviceBindingRulesTests
    {
        /// <summary>
        /// Implements IDeviceBinding but carries neither a DeviceBind nor a ConnectorBind
        /// attribute.
        /// </summary>
        class Unbound : IDeviceBinding
        {
            public IMetaObject MetaObject { get; private set; }
            public void SetDeviceBinding(IMetaObject metaObject) { MetaObject = metaObject; }
        }

        [Fact]
        public void ABindingTypeNeedsItsDeviceAndConnector()
        {
            // The adapter throws both for a type that is not a binding and for a binding that
            // lacks the device and connector attributes.
            Assert.Throws<ArgumentException>(() => new DeviceAdapter(typeof(string)));
            Assert.Throws<ArgumentException>(() => new DeviceAdapter(typeof(Unbound)));
        }

        [Fact]
        public void ADeviceOfAnotherTypeWithTheSameIdIsNotTheBoundDevice()
        {
            using (var devices = new Tests.P030.Devices())
            {
                // Adds a device with id "1026 9009" and connector "Test.LREAL" at the top level
                // and takes the stub that the binding check reads.
                IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(devices.Project.Handle, devices.Add(Guid.Empty, "Drive", "1026 9009", null, "Test.LREAL", new Type[0]));
                // The same id matches only together with the type: 4096 is accepted and 4097 is
                // refused.
                Assert.True(new DeviceBindAttribute(4096, "1026 9009").IsValidDevice(stub));
                Assert.False(new DeviceBindAttribute(4097, "1026 9009").IsValidDevice(stub));
            }
        }

        /// <summary>
        /// A null value converts only to a reference type such as string, where the result stays
        /// null; text that does not parse fails and leaves the result null; an enum is parsed from
        /// its name.
        /// </summary>
        [Theory]
        [InlineData(typeof(int), "12", true, 12)]
        [InlineData(typeof(int), "x", false, null)]
        [InlineData(typeof(int), null, false, null)]
        [InlineData(typeof(string), null, true, null)]
        [InlineData(typeof(float), "1.5", true, 1.5f)]
        [InlineData(typeof(DayOfWeek), "Monday", true, DayOfWeek.Monday)]
        public void AGridCellMustConvertToItsPropertysType(Type type, object value, bool bValid, object expected)
        {
            object result;
            Assert.Equal(bValid, DeviceDataGrid.TryParse(type, value, out result));
            Assert.Equal(expected, result);
        }

        [Fact]
        public void AddressesAndTimeZonesConvertBetweenDeviceAndDisplayForm()
        {
            // The device form is a bracketed, comma-separated list of four numbers and the display
            // form is dotted; "[10, 2]" has only two parts, so it is not an address.
            Assert.Equal("192.168.0.1", TypeHelper.ToIPAddress("[192, 168, 0, 1]"));
            Assert.Equal("[10, 0, 0, 2]", TypeHelper.FromIPAddress("10.0.0.2"));
            Assert.True(TypeHelper.IsIPAddress("[10, 0, 0, 2]"));
            Assert.False(TypeHelper.IsIPAddress("[10, 2]"));
            // The digits after the point become the minutes field as written: -3.5 gives -03:50, 2
            // gives 02:00, and text with two points cannot be read, so the result is null.
            Assert.Equal("-03:50", TypeHelper.ToTimeZone("-3.5"));
            Assert.Equal("02:00", TypeHelper.ToTimeZone("2"));
            Assert.Null(TypeHelper.ToTimeZone("1.2.3"));
            Assert.Equal("-03.50", TypeHelper.FromTimeZone("-03:50"));
        }
    }

    /// <summary>The helper that declares generated variables in a global variable list of a project.</summary>
    [Collection("Projects of the engine")]
    public class GvlHelperTests : Tests.P104.TaskProject
    {
        /// <summary>
        /// TaskProject is the base class and supplies _project, _app and Modify.
        /// </summary>
        readonly Guid _gvl = Guid.NewGuid();

        public GvlHelperTests()
        {
            // The list is created under the application, and its declaration text is set to an
            // empty VAR_GLOBAL block so the helper starts from a known state.
            GvlHelper.CreateGvl(_project.Handle, _app, _gvl, "GVL");
            Modify<IGVLObject>(_gvl, gvl => ((ITextVarDeclObject)gvl.Interface).TextDocument.Text = "VAR_GLOBAL\nEND_VAR");
        }

        [Fact]
        public void ATransactionAfterOneThatClearedTheListAddsToItsDeclarations()
        {
            var helper = new GvlHelper();
            helper.OpenTransaction(_project.Handle, _gvl);
            helper.ClearGvl();
            // CreateVariable returns the new name qualified with the list's name.
            Assert.Equal("GVL.xFirst", helper.CreateVariable("xFirst", "BOOL"));
            helper.CloseTransaction();

            // This second transaction does not clear the list, so iSecond must be added next to
            // xFirst; the check below proves that the earlier ClearGvl did not carry over.
            helper.OpenTransaction(_project.Handle, _gvl);
            helper.CreateVariable("iSecond", "INT");
            helper.CloseTransaction();

            string text = ((ITextVarDeclObject)GvlHelper.GetGvl(_project.Handle, _gvl).Interface).TextDocument.Text;
            Assert.Contains("xFirst", text);
            Assert.Contains("iSecond", text);
        }
    }

    /// <summary>The device bindings that the scan finds in an assembly.</summary>
    public class DeviceBindingScanTests
    {
        [Fact]
        public void AnAssemblyWithATypeWhoseBaseCannotLoadStillGivesItsBindings()
        {
            // The assembly under test goes into a Bound subfolder, while the assembly it depends
            // on stays in the parent folder.
            string stFolder = Path.Combine(Path.GetTempPath(), "009-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(stFolder, "Bound"));
            var compiler = new Microsoft.CSharp.CSharpCodeProvider();
            // A random name keeps an earlier loaded assembly of the same name from satisfying the
            // reference to Missing.
            string stMissing = Path.Combine(stFolder, "Missing" + Guid.NewGuid().ToString("N") + ".dll");
            compiler.CompileAssemblyFromSource(new CompilerParameters { OutputAssembly = stMissing }, "public class Missing {}");
            var parameters = new CompilerParameters(new[] { stMissing, typeof(IDeviceBinding).Assembly.Location, typeof(IMetaObject).Assembly.Location, GetType().Assembly.Location })
                { OutputAssembly = Path.Combine(stFolder, "Bound", "Bound.dll") };
            // Broken derives from a type in Missing, and Binding derives from SetpointBinding,
            // whose attributes make it a device binding.
            compiler.CompileAssemblyFromSource(parameters, "public class Broken : Missing {} public class Binding : Tests.P009.TypeRangeTests.SetpointBinding {}");
            Assembly assembly = Assembly.LoadFile(parameters.OutputAssembly);
            // Missing.dll is deleted before the scan, so Broken's base type cannot be resolved
            // when the scan looks at it.
            Directory.Delete(stFolder, true);
            // The scan is expected to skip the type that cannot load and still return Binding
            // alone.
            Assert.Equal(new[] { "Binding" }, DeviceBindingScan.GetTypesFromAssembly(assembly).Select(t => t.Name));
        }
    }

    /// <summary>The range a bound parameter's type gives its property, on a device of a project.</summary>
    [Collection("Projects of the engine")]
    public class TypeRangeTests : IDisposable
    {
        /// <summary>
        /// DeviceBind and ConnectorBind tie the class to the device id and connector of the
        /// description below; the class is public so the scan test can compile a type that derives
        /// from it.
        /// </summary>
        [DeviceBind("1026 9009", "")]
        [ConnectorBind("Test.LREAL")]
        public class SetpointBinding : IDeviceBinding
        {
            public IMetaObject MetaObject { get; private set; }

            /// <summary>
            /// Binds Setpoint to parameter 1 of the device, whose value is read as text.
            /// </summary>
            [ParameterBind(1)]
            [PositionId(1)]
            public string Setpoint { get; set; }

            public void SetDeviceBinding(IMetaObject metaObject) { MetaObject = metaObject; }
        }

        readonly Tests.P030.Devices _devices = new Tests.P030.Devices();
        readonly IDeviceIdentification _installed;

        /// <summary>
        /// The description declares type 4096, id "1026 9009", a child connector on "Test.LREAL",
        /// and parameter 1 of type std:LREAL with default 1.5 and no range.
        /// </summary>
        public TypeRangeTests()
        {
            // The adapter reads the parameter's type from the description in the device repository.
            string stFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".devdesc.xml");
            new XElement("DeviceDescription", new XElement("Device",
                new XElement("DeviceIdentification", new XElement("Type", 4096), new XElement("Id", "1026 9009"), new XElement("Version", "1.0.0.0")),
                new XElement("DeviceInfo", new XElement("Name", new XAttribute("name", "local:Name"), "Drive")),
                new XElement("Connector", new XAttribute("connectorId", 1), new XAttribute("moduleType", 0), new XAttribute("interface", "Test.LREAL"), new XAttribute("role", "child"),
                    new XElement("HostParameterSet", Tests.P030.Devices.Parameter(1, "std:LREAL", "1.5"))))).Save(stFile);
            // Once imported into the repository, the temporary file is no longer needed and is
            // deleted.
            _installed = Tests.P028.Repository.Instance.ImportDevice(stFile, null);
            File.Delete(stFile);
        }

        public void Dispose()
        {
            // Removes the imported device so that the repository's contents do not leak into other
            // tests.
            Tests.P028.Repository.Instance.RemoveDevice(_installed, null);
            _devices.Dispose();
        }

        [Fact]
        public void AnLREALParameterWithoutARangeOfItsOwnTakesAnyDouble()
        {
            // Adds a project device that matches the binding's id and connector, with parameter 1
            // set to 1.5.
            Guid device = _devices.Add(Guid.Empty, "Drive", "1026 9009", null, "Test.LREAL", Tests.P030.Devices.Parameter(1, "std:LREAL", "1.5"));
            var adapter = new DeviceAdapter(typeof(SetpointBinding));
            // LoadDevices gives a binding for each matching device; Single checks that exactly one
            // was found.
            var binding = (SetpointBinding)adapter.LoadDevices(_devices.Project.Handle, device).Single();
            Assert.Equal("1.5", binding.Setpoint);
            // A null result from the verifier means no error: with no range of its own, the LREAL
            // parameter accepts the value.
            Assert.Null(adapter.Verifier(binding, "Setpoint"));
        }
    }
}
