/*
 * A shared fixture for the protocol tests: a project in its own temporary folder with the engine's
 * frame set, plus helpers that write device description files and add devices made from them.
 * ParametersOf reads the ParameterBindAttribute and ParametersListHeaderAttribute marks of binding
 * types. From them it builds the host parameters those bindings expect, and it adds the structured
 * types they need to the given Types element. Describe writes both into one child connector of a
 * new description file, and Add places a device made from that file in the project.
 * ClosingMessageBoxes dismisses message boxes while an action runs, Open opens a device's editor
 * view, and Dispose undoes the constructor in reverse order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.Xml.Linq;
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace Tests.P030
{
    /// <summary>
    /// A project of the engine with the frame, and devices made from descriptions written for the
    /// protocol parts' tests: an identification (with a module id for a module) and one connector
    /// with its host parameters.
    /// </summary>
    public sealed class Devices : IDisposable
    {
        /// <summary>
        /// Holds the project and every description file that Describe writes; each file gets a new
        /// guid name, so no file overwrites another.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "proto-" + Guid.NewGuid().ToString("N"));
        public readonly IProject Project;
        public readonly Frame Frame = new Frame();

        public Devices()
        {
            SystemInstances.Engine.Initialize();
            // The device repository that the bindings ask for descriptions is the test process's one, in its own folder.
            Tests.P028.Repository.Instance.GetType();
            Directory.CreateDirectory(_folder);
            Project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            // Registers the frame with the engine; Dispose clears the registration before it
            // disposes the frame.
            SystemInstances.Engine.Frame = Frame;
        }

        public void Dispose()
        {
            SystemInstances.Engine.Frame = null;
            Frame.Dispose();
            Project.Close();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// A plain parameter named 'P' plus its id: Parameter(7, "std:BOOL", "FALSE") gives
        /// ParameterId 7, Name P7 and Default FALSE.
        /// </summary>
        public static XElement Parameter(long id, string stType, string stDefault)
        {
            return new XElement("Parameter", new XAttribute("ParameterId", id), new XAttribute("type", stType),
                new XElement("Name", "P" + id), new XElement("Default", stDefault));
        }

        /// <summary>
        /// Maps a property type to a parameter type: bool to BOOL, string and every other reference
        /// type to STRING, and all remaining value types, including enums and long, to DINT.
        /// </summary>
        static string TypeOf(Type type)
        {
            if (type == typeof(bool))
                return "std:BOOL";
            return type == typeof(string) || !type.IsValueType ? "std:STRING" : "std:DINT";
        }

        static string DefaultOf(Type type)
        {
            if (type == typeof(bool))
                return "FALSE";
            // An enum's default is the numeric value of the first value that Enum.GetValues
            // returns, written as digits and not as the member's name.
            if (type.IsEnum)
                return Convert.ToInt64(Enum.GetValues(type).GetValue(0)).ToString();
            // Reference types default to an empty text, and value types other than bool and enums
            // default to 0.
            return type == typeof(string) || !type.IsValueType ? "" : "0";
        }

        /// <summary>
        /// The parameters that the bindings read: each bound parameter (a number where several
        /// properties share it by mask), and for a list of parameters its header (empty list) and
        /// its default parameter, a structure of the bound sub-elements.
        /// </summary>
        public static XElement[] ParametersOf(XElement types, params Type[] bindings)
        {
            // Keyed by parameter id, so a later binding type that uses an id already set replaces
            // the earlier parameter.
            var parameters = new Dictionary<long, XElement>();
            foreach (Type binding in bindings)
            {
                // Non-public properties count as well, and only the first ParameterBindAttribute
                // of each property is used.
                var bound = binding.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                    .Select(property => new { property, bind = property.GetCustomAttributes(typeof(ParameterBindAttribute), true).OfType<ParameterBindAttribute>().FirstOrDefault() })
                    .Where(a => a.bind != null).ToList();
                foreach (var group in bound.Where(a => a.bind.Id.HasValue && a.bind.SubElementName == null).GroupBy(a => a.bind.Id.Value))
                {
                    // Properties that share one id read it by mask, so the parameter becomes a
                    // number: two bool properties bound to id 5 give P5 of type DINT with default
                    // 0, not BOOL.
                    Type type = group.Count() > 1 ? typeof(long) : group.First().property.PropertyType;
                    parameters[group.Key] = Parameter(group.Key, TypeOf(type), DefaultOf(type));
                }
                var header = (ParametersListHeaderAttribute)binding.GetCustomAttributes(typeof(ParametersListHeaderAttribute), true).FirstOrDefault();
                if (header == null)
                {
                    // Without a list, a bound sub-element is one of a structured parameter.
                    foreach (var group in bound.Where(a => a.bind.Id.HasValue && a.bind.SubElementName != null).GroupBy(a => a.bind.Id.Value))
                    {
                        // A sub-element bound by more than one property is listed once, and it
                        // takes the type of the first such property.
                        var members = group.GroupBy(a => a.bind.SubElementName).Select(g => g.First()).ToList();
                        // For example, sub-elements a and b on id 9 give StructType S9 with
                        // components a and b, and parameter 9 of type localTypes:S9 with a default
                        // Element for each of them.
                        types.Add(new XElement("StructType", new XAttribute("name", "S" + group.Key),
                            members.Select(a => new XElement("Component", new XAttribute("identifier", a.bind.SubElementName), new XAttribute("type", TypeOf(a.property.PropertyType))))));
                        parameters[group.Key] = new XElement("Parameter", new XAttribute("ParameterId", group.Key), new XAttribute("type", "localTypes:S" + group.Key), new XElement("Name", "S" + group.Key),
                            new XElement("Default", members.Select(a => new XElement("Element", new XAttribute("name", a.bind.SubElementName), DefaultOf(a.property.PropertyType)))));
                    }
                    // A binding type without a list header gets no Header or item types.
                    continue;
                }
                // All listed bindings share the Header type, so it is added to the Types element
                // only once, even when several binding types have headers.
                if (types.Elements("StructType").All(e => (string)e.Attribute("name") != "Header"))
                    types.Add(new XElement("StructType", new XAttribute("name", "Header"),
                        new[] { "Count", "MaxCount", "DefaultParameterId", "FirstParameterId" }.Select(n => new XElement("Component", new XAttribute("identifier", n), new XAttribute("type", "std:DINT")))));
                // In a list every sub-element binding becomes a field of the item, whatever id it
                // names, and each name is taken once.
                var items = bound.Where(a => a.bind.SubElementName != null).GroupBy(a => a.bind.SubElementName).Select(g => g.First()).ToList();
                string stItem = "Item" + header.HeaderId;
                types.Add(new XElement("StructType", new XAttribute("name", stItem),
                    items.Select(a => new XElement("Component", new XAttribute("identifier", a.bind.SubElementName), new XAttribute("type", TypeOf(a.property.PropertyType))))));
                // The header at HeaderId describes an empty list of at most 100 items, with the
                // default item at HeaderId+1 and the first item at HeaderId+2: HeaderId 100 gives
                // header 100, default item 101 and first item 102. No item parameters are made,
                // because Count is 0.
                parameters[header.HeaderId] = new XElement("Parameter", new XAttribute("ParameterId", header.HeaderId), new XAttribute("type", "localTypes:Header"), new XElement("Name", "Header"),
                    new XElement("Default", new XElement("Element", new XAttribute("name", "Count"), 0), new XElement("Element", new XAttribute("name", "MaxCount"), 100),
                        new XElement("Element", new XAttribute("name", "DefaultParameterId"), header.HeaderId + 1), new XElement("Element", new XAttribute("name", "FirstParameterId"), header.HeaderId + 2)));
                parameters[header.HeaderId + 1] = new XElement("Parameter", new XAttribute("ParameterId", header.HeaderId + 1), new XAttribute("type", "localTypes:" + stItem), new XElement("Name", stItem),
                    new XElement("Default", items.Select(a => new XElement("Element", new XAttribute("name", a.bind.SubElementName), DefaultOf(a.property.PropertyType)))));
            }
            // Returns only the parameters; the types went into the element that was passed in,
            // which has to be written into the same description.
            return parameters.Values.ToArray();
        }

        /// <summary>A device of the identification whose connector holds what the bindings read.</summary>
        public Guid Add(Guid parent, string stName, string stId, string stModuleId, string stInterface, params Type[] bindings)
        {
            var types = new XElement("Types", new XAttribute("namespace", "localTypes"));
            // ParametersOf fills the Types element before it is written into the description.
            return Add(parent, stName, stId, stModuleId, stInterface, types, ParametersOf(types, bindings));
        }

        public Guid Add(Guid parent, string stName, string stId, string stModuleId, string stInterface, params XElement[] parameters)
        {
            // Null types leave the description without a Types element, because LINQ to XML skips
            // null content.
            return Add(parent, stName, stId, stModuleId, stInterface, null, parameters);
        }

        Guid Add(Guid parent, string stName, string stId, string stModuleId, string stInterface, XElement types, XElement[] parameters)
        {
            string stPath = Describe(stName, stId, stModuleId, stInterface, types, parameters);
            // Each call writes a new file and adds a new object under a new guid, and returns that
            // guid.
            return SystemInstances.ObjectMgr.AddObject(Project.Handle, parent, Guid.NewGuid(), GenericDeviceObject.FromDescription(stPath), stName, -1);
        }

        /// <summary>The description file of such a device, as the device repository installs it.</summary>
        public string Describe(string stName, string stId, string stInterface, params Type[] bindings)
        {
            var types = new XElement("Types", new XAttribute("namespace", "localTypes"));
            // This overload always writes the description without a module id.
            return Describe(stName, stId, null, stInterface, types, ParametersOf(types, bindings));
        }

        string Describe(string stName, string stId, string stModuleId, string stInterface, XElement types, XElement[] parameters)
        {
            string stPath = Path.Combine(_folder, Guid.NewGuid().ToString("N") + ".devdesc.xml");
            new XElement("DeviceDescription", types, new XElement("Device",
                new XElement("DeviceIdentification", new XElement("Type", 4096), new XElement("Id", stId), new XElement("Version", "1.0.0.0"),
                    stModuleId == null ? null : new XElement("ModuleId", stModuleId)),
                new XElement("DeviceInfo", new XElement("Name", new XAttribute("name", "local:Name"), stName)),
                new XElement("Connector", new XAttribute("connectorId", 1), new XAttribute("moduleType", 0), new XAttribute("interface", stInterface), new XAttribute("role", "child"),
                    new XElement("HostParameterSet", parameters)))).Save(stPath);
            return stPath;
        }

        /// <summary>
        /// Runs the action, closing each message box it shows; gives the texts they showed.
        /// </summary>
        public static List<string> ClosingMessageBoxes(Action action)
        {
            var texts = new List<string>();
            // A Windows Forms timer ticks on this thread only while messages are pumped, which a
            // message box's modal loop does, so the tick runs while a box is open.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    // Forms are matched by type name, and ToList copies OpenForms before closing a
                    // form changes that collection.
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                    {
                        // Records the texts of each box's controls followed by its caption, joined
                        // by newlines.
                        texts.Add(string.Join("\n", form.Controls.Cast<Control>().Select(c => c.Text).Concat(new[] { form.Text })));
                        form.Close();
                    }
                };
                timer.Start();
                // The using block stops and disposes the timer once the action returns, so no tick
                // runs after that.
                action();
            }
            return texts;
        }

        public DeviceEditorView Open(Guid device)
        {
            IEditorView view = Frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(Project.Handle, device), Guid.Empty, null);
            // Handles messages queued while the view was opening before it is returned; the cast
            // throws if the frame opens a different kind of view.
            Application.DoEvents();
            return (DeviceEditorView)view;
        }
    }
}
