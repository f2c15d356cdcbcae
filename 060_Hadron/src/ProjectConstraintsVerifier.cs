/*
 * Checks project-wide rules around compilation and reports each violation as an error in the
 * compilation message store. OnBeforeCompile runs the redundancy, Pelrito rack-count,
 * protection-task, license and I/O mapping checks in a fixed order before handing over to the base
 * verifier. It also sets the _isCompiling flag, which OnAfterCompile clears. While that flag is
 * set, any change to a redundancy object checks that the required global variable lists and
 * programs are registered in its areas. After location, redundant memory and event-routing cross
 * settings are verified. A primary project switch reapplies two modification-prevention rules.
 */
#define CODE_ANALYSIS
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.POUObject;
using CodeBase;
using CodeBase.CommonInterfaces;
using CodeBase.Enuns;
using CodeBase.Extensions;
using CodeBase.Messages;
using CodeBase.Objects;
using PELTELOR.ElreVia.GVLObject;
using ImportExport;
using Bindings = Hadron.Bindings;
using Hadron.ProjectConstraintsVerifiers.EventsRountingCrossSetting;
using PELTELOR.ElreVia.Redundancy;
using Protocols.PreventModification;
using Evsatro.Devices;
using Evsatro.Devices.Configurations.Helpers;
using Hadron.Devices;

namespace Hadron
{
    /// <summary>
    /// Hooks into the engine, object manager and compile events once all system instances exist, so
    /// it holds per-instance state (_isCompiling) as well as many static checks.
    /// </summary>
    [TypeGuid("{5C2BB38A-4A22-4f0c-A9A2-E52644CEE6FC}")]
    [SystemInterface("Hadron.ProjectConstraintsVerifier")]
    public class ProjectConstraintsVerifier : BaseProjectConstraintsVerifier
    {
        /// <summary>
        /// The error message is formatted with this value, so the number the user sees always
        /// matches the limit that is enforced.
        /// </summary>
        private const int MaximumNumberPelritoRacks = 15;

        /// <summary>
        /// True from OnBeforeCompile until OnAfterCompile. VerifyRegisteredAreas reads it to decide
        /// whether an object modification should be checked, so the two handlers must stay paired.
        /// </summary>
        private bool _isCompiling;
        /// <summary>
        /// Rack slot indexes that VerifyRedudantPowerSupplies requires on rack 0 in a duplex
        /// project. These values are also passed into that error message.
        /// </summary>
        private const int PrimaryPowerSupplyValidSlot = 0;

        private const int SecondaryPowerSupplyValidSlot = 1;


        /// <summary>
        /// The flag starts false, so object modifications are ignored until the first compile
        /// begins.
        /// </summary>
        public ProjectConstraintsVerifier()
        {
            _isCompiling = false;
        }

        /// <summary>
        /// Public and static, so it can run outside an instance. OnPrimaryProjectSwitched calls it
        /// every time the primary project changes.
        /// </summary>
        public static void SetPreventModificationObjects()
        {
            // Each Add pairs the POU object type with a predicate. Objects of that type that match
            // the predicate get the DataPoolExclusive option.
            var preventModificationObj = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IPreventObjectModification>();
            preventModificationObj.Add(typeof(IPOUObject), ModificationOption.DataPoolExclusive, IsAuxiliaryPou);
            preventModificationObj.Add(typeof(IPOUObject), ModificationOption.DataPoolExclusive, IsProtPrg);
        }

        /// <summary>
        /// The base initialisation runs first. Only after it does this class attach its own
        /// bindings and event handlers, because those rely on system instances that are only
        /// available now.
        /// </summary>
        public override void OnAllSystemInstancesAvailable()
        {
            base.OnAllSystemInstancesAvailable();
            AttachExportableDeviceBinding();
            AttachEngine();
            AttachObjectManager();
        }

        /// <summary>
        /// The flag is raised before any check runs. Redundancy objects that the checks modify are
        /// therefore already treated as being inside a compile.
        /// </summary>
        protected override void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            _isCompiling = true;
            // Only the primary project is checked. Every check reports into
            // CompilationMessageStore instead of throwing, so all checks run even when earlier
            // ones found errors.
            var project = SystemInstances.Engine.Projects.PrimaryProject;

            // The compile's application GUID is passed through so the I/O redundancy area can be
            // updated for the application being built.
            VerifyRedundancy(project, e.ApplicationGuid);

            VerifyNumberPelritoRacks(project.Handle);

            VerifyProtTask();

            VerifyLicense(project.Handle);

            // The executing assembly is passed along with the handle, so the shared check knows
            // which assembly the call comes from.
            CommonCode.VerifyIoMappingOutputConflicts(project.Handle, this.GetType().Assembly);

            // The base compile hook runs only after all of this class's checks have queued their
            // messages.
            base.OnBeforeCompile(sender, e);
        }

        protected override void AttachEventManager()
        {
            // Both handlers are subscribed before the base attaches its own. OnAfterCompile resets
            // the compile flag; OnAfterLocation runs the post-location checks.
            EventManager.OnAfterCompile += OnAfterCompile;
            EventManager.OnAfterLocation += OnAfterLocation;

            base.AttachEventManager();
        }

        /// <summary>
        /// Matches only POU objects named exactly EngineeringPrg or AlarmPrg, with a case-sensitive
        /// comparison, and only when their project has an active application.
        /// </summary>
        private static bool IsAuxiliaryPou(IMetaObjectStub metaObjectStub)
        {
            return typeof(IPOUObject).IsAssignableFrom(metaObjectStub.ObjectType) && HasActiveApplication(metaObjectStub) &&
                   (metaObjectStub.Name == "EngineeringPrg" || metaObjectStub.Name == "AlarmPrg");
        }

        /// <summary>
        /// Matches by object type and exact, case-sensitive name. Objects of other types with the
        /// same name are not matched.
        /// </summary>
        private static bool IsPou(IMetaObjectStub metaObjectStub, string pouName)
        {
            return typeof(IPOUObject).IsAssignableFrom(metaObjectStub.ObjectType) && metaObjectStub.Name == pouName;
        }

        private static bool IsProtPrg(IMetaObjectStub metaObjectStub)
        {
            return IsPou(metaObjectStub, "ProtPrg") && HasActiveApplication(metaObjectStub);
        }

        /// <summary>
        /// Looks up the stub's own project by handle, not the primary project. If no project is
        /// found, the null-conditional access yields false.
        /// </summary>
        private static bool HasActiveApplication(IMetaObjectStub metaObjectStub)
        {
            var project = SystemInstances.Engine.Projects.GetProjectByHandle(metaObjectStub.ProjectHandle);
            return project?.ActiveApplication != null;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "The parameter name is correct.")]
        private static void VerifyRedundancy(IProject project, Guid applicationGuid)
        {
            // The redundancy mode and the redundancy object are read separately. The checks below
            // compare them, so a project can have an object but a Simplex mode, or the reverse.
            var redundancyInfo = RedundancyHelper.GetRedundancyInfo(project.Handle);
            var redundancyObject = ObjectMgrHelper.FindObject<IRedundancyObject>(project.Handle, null);
            var projectHandle = project.Handle;

            // The I/O redundancy area is updated before the constraint checks run, and
            // redundancyObject may be null at this point.
            IORedundancyArea.Update(projectHandle, applicationGuid, redundancyObject);
            VerifyRedundancyConstraints(projectHandle, redundancyObject, redundancyInfo);
            VerifyRedudantPowerSupplies(projectHandle, redundancyInfo);
        }

        /// <summary>
        /// Does nothing if the project has no redundancy object. If it has one, a Simplex mode is
        /// reported and the profile check is skipped. Otherwise the project profile must equal
        /// RtuProfile, ignoring case; for example "rtuprofile" passes and "StandardProfile" fails.
        /// </summary>
        private static void VerifyRedundancyConstraints(int projectHandle, IRedundancyObject redundancyObject, RedundancyInfoEnum redundancyInfo)
        {
            // The profile is read before the null check, so it is fetched even for projects
            // without a redundancy object.
            var isRtuProfile = ProjectInformation.GetProfile(projectHandle).Equals("RtuProfile", StringComparison.OrdinalIgnoreCase);

            if (redundancyObject != null)
            {
                var cpu = ElreViaDeviceHelper.GetCpuDevice(projectHandle);
                var cpuMetaObject = cpu.MetaObject;


                // Both messages are built before the mode is known. At most one of them is added:
                // the Simplex branch returns before the profile check.
                var redundancyInvalidMessage =
                    new Message(
                        projectHandle,

                        Guid.Empty,

                        Strings.ProjectConstraintsVerifier_RedundancyObjectInNonRedundantProject,

                        Severity.Error);


                var profileInvalidMessage =
                    new Message(
                        projectHandle,

                        Guid.Empty,

                        Strings.ProjectConstraintsVerifier_RedundancyProjectShouldBeRTUProfile,

                        Severity.Error);

                if (redundancyInfo == RedundancyInfoEnum.Simplex)
                {
                    CompilationMessageStore.AddMessage(redundancyInvalidMessage);
                    return;
                }

                if (!isRtuProfile)
                {
                    CompilationMessageStore.AddMessage(profileInvalidMessage);
                }
            }
        }

        /// <summary>
        /// Runs only for Duplex. It scans every device in the power supply category and needs one
        /// module on rack 0 in slot 0 and another in slot 1. Missing either, or both, adds a single
        /// error.
        /// </summary>
        private static void VerifyRedudantPowerSupplies(int projectHandle, RedundancyInfoEnum redundancyInfo)
        {
            // Rack number 0 is the rack that these checks compare module positions against.
            const int cpuRackNumIsFoundHandler = 0;
            const int powerSupplyCategory = 48000;

            if (redundancyInfo == RedundancyInfoEnum.Duplex)
            {
                var primaryPowerSupplyFound = false;
                var secondaryPowerSupplyFound = false;

                foreach (var powerSupply in ElreViaDeviceHelper.GetDevicesByCategory(projectHandle, powerSupplyCategory))
                {
                    // Devices that don't resolve to a ModuleDataBase are skipped without affecting
                    // either flag.
                    var module = Configuration.FindDevice(powerSupply.MetaObject) as ModuleDataBase;

                    if (module != null && module.RackNum == cpuRackNumIsFoundHandler)
                    {
                        if (module.RackSlot == PrimaryPowerSupplyValidSlot)
                        {
                            primaryPowerSupplyFound = true;
                        }

                        if (module.RackSlot == SecondaryPowerSupplyValidSlot)
                        {
                            secondaryPowerSupplyFound = true;
                        }
                    }

                    // The scan stops as soon as both slots are found. For example, supplies at
                    // rack 0 slot 0 and rack 0 slot 1 end the loop after the second one.
                    if (primaryPowerSupplyFound && secondaryPowerSupplyFound)
                    {
                        break;
                    }
                }

                if (!primaryPowerSupplyFound || !secondaryPowerSupplyFound)
                {
                    // The slot constants are inserted into the message, so it states the exact
                    // slots the check expects (0 and 1).
                    var csl = string.Format(CultureInfo.CurrentCulture, Strings.ProjectConstraintsVerifier_RedundancyProjectRequiresPowerSupplyRedundancy, PrimaryPowerSupplyValidSlot,
                        SecondaryPowerSupplyValidSlot);
                    var message = new Message(projectHandle, Guid.Empty, csl, Severity.Error);
                    CompilationMessageStore.AddMessage(message);
                }
            }
        }

        /// <summary>
        /// Works on the primary project through its own lookups instead of taking a handle
        /// parameter. A missing ProtTask is the condition for both errors this method can raise.
        /// </summary>
        private static void VerifyProtTask()
        {
            var projectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            var protPrg = SystemInstances.ObjectMgr.GetFirstObject<IPOUObject>(projectHandle, "ProtPrg");
            var protTask = SystemInstances.ObjectMgr.GetFirstObject<PELTELOR.ElreVia.TaskConfig.ITaskObject>(projectHandle, "ProtTask");
            // Computed once and used by both checks below.
            var protTaskFound = protTask != null;

            if (protPrg != null && !protTaskFound)
            {
                // The object names are inserted into the text with invariant formatting.
                var csl = string.Format(CultureInfo.InvariantCulture, Strings.ProjectConstraintsVerifier_TaskNotFound, "ProtPrg", "ProtTask");

                var message = new Message(projectHandle, Guid.Empty, csl,  Severity.Error);

                CompilationMessageStore.AddMessage(message);
            }

            // When an IEC 61850 server instance is set and ProtTask is missing, the server's
            // parameter (0, 10) is read. The first sub-element with a non-zero GCBInfo raises one
            // error, tied to the server object.
            var iec61850ServerInstanceGuid = Iec61850.GenerateCode.Iec61850ServerInstance;


            if (iec61850ServerInstanceGuid != null && !protTaskFound)
            {
                var parameter = new DeviceEditor(iec61850ServerInstanceGuid).GetParameter(0, 10, false);

                if (parameter != null)
                {
                    var goose = parameter.SubElements.OfType<IDataElement>();

                    foreach (var showGoose in goose)
                    {
                        var gcbInfo = 0;

                        // A GCBInfo value that is not a number is skipped, the same as a zero
                        // value. Neither raises the error.
                        if (!int.TryParse(showGoose["GCBInfo"].Value, out gcbInfo))
                            continue;

                        if (gcbInfo == 0)
                            continue;

                        var message =
                            new Message(
                                projectHandle,
                                iec61850ServerInstanceGuid.ObjectGuid,
                                Strings.ProjectConstraintsVerifier_FastGoose,
                                Severity.Error);

                        CompilationMessageStore.AddMessage(message);
                        // At most one error per compile, however many entries have a non-zero
                        // GCBInfo.
                        break;
                    }
                }
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", Justification = "Can be safely ignored")]
        private static void VerifyLicense(int projectHandle)
        {
            // Every rule below applies only when the license operation mode equals "Lite" exactly,
            // case-sensitive. In any other mode, nothing is checked here.
            if (Key.SoftwareInformation.Instance.License.ProductCode.OperationMode == "Lite")
            {
                // Each lookup uses a fixed device type identifier string. Only whether at least
                // one such device exists matters, and one error is added per type present.
                var dnp3Client = SystemInstances.ObjectMgr.GetAllDevices(projectHandle, "1026 8002").Any();
                var dnp3Server = SystemInstances.ObjectMgr.GetAllDevices(projectHandle, "1026 8001").Any();
                var iec104Client = SystemInstances.ObjectMgr.GetAllDevices(projectHandle, "160E 1042").Any();
                var iec104Server = SystemInstances.ObjectMgr.GetAllDevices(projectHandle, "160E 1041").Any();
                var iec61850Server = SystemInstances.ObjectMgr.GetAllDevices(projectHandle, "160E 0001").Any();
                if (dnp3Client)
                {
                    var message = new Message(projectHandle, Guid.Empty, Strings.ProjectConstraintsVerifier_Dnp3ClientNotAllowed, Severity.Error);
                    CompilationMessageStore.AddMessage(message);
                }

                if (dnp3Server)
                {
                    var message = new Message(projectHandle, Guid.Empty, Strings.ProjectConstraintsVerifier_Dnp3ServerNotAllowed, Severity.Error);
                    CompilationMessageStore.AddMessage(message);
                }

                if (iec104Client)
                {
                    var message = new Message(projectHandle, Guid.Empty, Strings.ProjectConstraintsVerifier_Iec104ClientNotAllowed, Severity.Error);
                    CompilationMessageStore.AddMessage(message);
                }

                if (iec104Server)
                {
                    var message = new Message(projectHandle, Guid.Empty, Strings.ProjectConstraintsVerifier_Iec104ServerNotAllowed, Severity.Error);
                    CompilationMessageStore.AddMessage(message);
                }

                if (iec61850Server)
                {
                    var message = new Message(projectHandle, Guid.Empty, Strings.ProjectConstraintsVerifier_Iec61850ServerNotAllowed, Severity.Error);
                    CompilationMessageStore.AddMessage(message);
                }

                // GetNumberOfRacks counts racks with a qualifying bus expansion module. More than
                // one raises the bus expansion error.
                var numberOfRacks = GetNumberOfRacks(projectHandle);

                if (numberOfRacks > 1)
                {
                    var message = new Message(projectHandle, Guid.Empty, Strings.ProjectConstraintsVerifier_BusExpensionNotAllowed, Severity.Error);
                    CompilationMessageStore.AddMessage(message);
                }

                // Connector parameter IDs read from each Ethernet connector of the CPU.
                const long watchdogParameterId = 6;
                const long rpdParameterId = 15;

                var device = ElreViaDeviceHelper.GetCpuDevice(projectHandle);
                // A project without a CPU device skips the connector check entirely.
                if (device != null)
                {
                    foreach (var ethernetConnector in device.EthernetConnectors())
                    {
                        var wdParameter = ParameterHelper.GetConnectorParameter(watchdogParameterId, ethernetConnector);
                        // A missing parameter falls back to "False". A value that bool.TryParse
                        // can't read also leaves the flag false, so only a parseable true value
                        // triggers the error.
                        var wdStatus = wdParameter?.Value ?? false.ToString();
                        var chkWatchDog = false;
                        bool.TryParse(wdStatus, out chkWatchDog);

                        var rpdParameter = ParameterHelper.GetConnectorParameter(rpdParameterId, ethernetConnector);
                        var rpdStatus = rpdParameter?.Value ?? false.ToString();
                        var chkRpd = false;
                        bool.TryParse(rpdStatus, out chkRpd);

                        if (chkWatchDog || chkRpd)
                        {
                            // The error is tied to the connector's object GUID, so one message is
                            // added for each offending connector.
                            var message = new Message(projectHandle, ethernetConnector.MetaObject.ObjectGuid, Strings.ProjectConstraintsVerifier_RedundancyEthernetInterfaceOverLiteVersion, Severity.Error);
                            CompilationMessageStore.AddMessage(message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the first available configuration is inspected; with none, the result is 0. A rack
        /// adds 1 when it has connected devices and holds a bus expansion module in the expected
        /// position. The inner break means no rack counts more than once.
        /// </summary>
        private static int GetNumberOfRacks(int projectHandle)
        {
            if (!(Configuration.GetAvailableConfigurations(projectHandle).FirstOrDefault() is Configuration configuration))
                return 0;

            var numberOfRacks = 0;
            foreach (var rackBase in configuration.GetRacks())
            {
                // The direct cast assumes every rack the configuration returns is a RackDataBase.
                var rack = (RackDataBase)rackBase;
                if (!rack.HasConnectedDevices) continue;
                foreach (var deviceGuid in rack.GetDeviceList())
                {
                    var deviceData = configuration.GetDevice(deviceGuid);
                    if (!(deviceData is IBusExpansion)) continue;

                    // For an NX4000 module, the expected position is two slots before the rack's
                    // total slot count. For example, on a 12-slot rack it must be in slot 10.
                    if (deviceData is Evsatro.Devices.DeviceData.Modules.NX4000Data nx && nx.RackSlot == nx.Rack.TotalSlots - 2)
                    {
                        numberOfRacks++;
                        break;
                    }

                    // For an HX8320 module, the module's own VerifyPowerSupplyPosition decides
                    // whether the rack counts.
                    if (deviceData is HX8320Data hx && hx.VerifyPowerSupplyPosition())
                    {
                        numberOfRacks++;
                        break;
                    }
                }
            }

            return numberOfRacks;
        }

        private static void VerifyNumberPelritoRacks(int projectHandle)
        {
            // Unlike GetNumberOfRacks, this walks every available configuration, so racks from all
            // configurations are added to one total.
            var configurations = Configuration.GetAvailableConfigurations(projectHandle);
            var countNumberRack = 0;
            foreach (var configuration in configurations)
            {
                foreach (var deviceData in configuration.GetDevicesByType(typeof(RackDataBase)))
                {
                    // A rack counts only when DeviceBuilder resolves it to a RackBase in the
                    // Pelrito family.
                    if (DeviceBuilder.FindDevice(deviceData) is RackBase deviceBase &&
                        deviceBase.Family == DeviceCategories.PelritoFamilyId)
                    {
                        countNumberRack++;
                    }
                }
            }

            // Up to 15 Pelrito family racks, counted across all configurations, are allowed; the
            // 16th raises a single error.
            if (countNumberRack <= MaximumNumberPelritoRacks)
                return;

            var csl = string.Format(CultureInfo.InvariantCulture, Strings.LimitPelritoRack_Message, MaximumNumberPelritoRacks);
            var message = new Message(projectHandle, Guid.Empty, csl, Severity.Error);

            CompilationMessageStore.AddMessage(message);
        }

        /// <summary>
        /// Subscribed once, from OnAllSystemInstancesAvailable. It is not removed in this class.
        /// </summary>
        private void AttachEngine()
        {
            SystemInstances.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
        }

        /// <summary>
        /// Every object modification in any project reaches OnObjectModified, which filters for
        /// redundancy objects.
        /// </summary>
        private void AttachObjectManager()
        {
            SystemInstances.ObjectMgr.ObjectModified += OnObjectModified;
        }

        /// <summary>
        /// Registers the binding types with the exportable device binding store. The registrations
        /// are grouped as CPU, events, IEC 61850 server and I/O module parameter and mapping
        /// bindings.
        /// </summary>
        private void AttachExportableDeviceBinding()
        {
            var service = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IStoreExportableDeviceBinding>();

            service.Add(typeof(Bindings.CpuEngineeringBinding));
            service.Add(typeof(Bindings.CpuAlarmsBinding));
            service.Add(typeof(Bindings.CpuEventsGroupingAlarmBinding));

            service.Add(typeof(Bindings.CpuEventsRoutingBinding));
            service.Add(typeof(Bindings.CpuEventsGroupingBinding));

            service.Add(typeof(Bindings.Iec61850ServerMappingBinding));
            service.Add(typeof(Bindings.Iec61850ServerBindingExportable));

            service.Add(typeof(Bindings.IOModules.HX8300ParametersBinding));
            service.Add(typeof(Bindings.IOModules.HX8300MappingBinding));
            service.Add(typeof(Bindings.IOModules.HX8320ParametersBinding));
            service.Add(typeof(Bindings.IOModules.HX8320MappingBinding));

            service.Add(typeof(Bindings.IOModules.HX2200MappingBinding));
            service.Add(typeof(Bindings.IOModules.HX2300MappingBinding));
            service.Add(typeof(Bindings.IOModules.HX2320MappingBinding));

            service.Add(typeof(Bindings.IOModules.HX1100ParametersBinding));
            service.Add(typeof(Bindings.IOModules.HX1100MappingBinding));
            service.Add(typeof(Bindings.IOModules.HX1120ParametersBinding));
            service.Add(typeof(Bindings.IOModules.HX1120MappingBinding));

            service.Add(typeof(Bindings.IOModules.HX6020MappingBinding));
            service.Add(typeof(Bindings.IOModules.HX6020ParametersBinding));
            service.Add(typeof(Bindings.IOModules.HX6000MappingBinding));
            service.Add(typeof(Bindings.IOModules.HX6000ParametersBinding));
            service.Add(typeof(Bindings.IOModules.HX6065MappingBinding));
            service.Add(typeof(Bindings.IOModules.HX6065ParametersBinding));
        }

        /// <summary>
        /// Both project arguments are ignored. The prevention rules are simply reapplied, and their
        /// predicates look up each object's own project when evaluated.
        /// </summary>
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            SetPreventModificationObjects();
        }

        /// <summary>
        /// Only readable objects that are redundancy objects go on to the area check. Any other
        /// modification returns with no effect.
        /// </summary>
        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            var obj = SystemInstances.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
            if (obj != null)
            {
                if (!(obj.Object is IRedundancyObject redObject))
                    return;

                VerifyRegisteredAreas(e.ProjectHandle, redObject);
            }
        }

        /// <summary>
        /// Ends the window that OnBeforeCompile opened. Modifications after this point no longer
        /// trigger VerifyRegisteredAreas.
        /// </summary>
        private void OnAfterCompile(object sender, CompileEventArgs e)
        {
            _isCompiling = false;
        }

        /// <summary>
        /// The redundant memory check runs only for Duplex or Triplex projects. The events-routing
        /// cross-setting verifier runs after every location, whatever the redundancy mode.
        /// </summary>
        private void OnAfterLocation(object sender, CompileEventArgs e)
        {
            var project = SystemInstances.Engine.Projects.PrimaryProject;
            var redundancyInfo = RedundancyHelper.GetRedundancyInfo(project.Handle);
            if (redundancyInfo == RedundancyInfoEnum.Duplex || redundancyInfo == RedundancyInfoEnum.Triplex)
            {
                RedundantMemoryUtils.VerifyRedundantMemory(project);
            }
            new EventsRountingCrossSettingVerifier(project.Handle).Verify();
        }

        /// <summary>
        /// Does nothing outside a compile. During one, it looks up four global variable lists and
        /// two programs by name and drops those that don't exist. Each one left whose GUID is
        /// missing from the object's registered areas gets an error tied to the redundancy object.
        /// </summary>
        private void VerifyRegisteredAreas(int projectHandle, IRedundancyObject redundancyObject)
        {
            if (_isCompiling)
            {
                var objectsShouldBeRegistered = new List<IObject>
                {
                    SystemInstances.ObjectMgr.GetFirstObject<IGVLObject>(projectHandle, "Module_Diagnostics"),
                    SystemInstances.ObjectMgr.GetFirstObject<IGVLObject>(projectHandle, "Qualities"),
                    SystemInstances.ObjectMgr.GetFirstObject<IGVLObject>(projectHandle, "Disables"),
                    SystemInstances.ObjectMgr.GetFirstObject<IGVLObject>(projectHandle, "IOQualities"),
                    SystemInstances.ObjectMgr.GetFirstObject<IPOUObject>(projectHandle, "UserProtPrg"),
                    SystemInstances.ObjectMgr.GetFirstObject<IPOUObject>(projectHandle, "UserPrg")
                };

                var objectsShouldBeRegisteredGuids = objectsShouldBeRegistered.Where(deviceObject => deviceObject != null)
                                                                              .Select(deviceObject => deviceObject.MetaObject.ObjectGuid);

                // Except gives the GUIDs not found in OrderedRegisteredAreas. For example, if
                // Qualities and UserPrg exist but only Qualities is registered, only UserPrg is
                // reported.
                var unregisterObjectGuids = objectsShouldBeRegisteredGuids.Except(redundancyObject.OrderedRegisteredAreas);

                foreach (var deviceObject in objectsShouldBeRegistered.Where(deviceObject =>
                                                                             deviceObject != null && unregisterObjectGuids.Contains(deviceObject.MetaObject.ObjectGuid)))
                {
                    // The message template depends on the object kind: global variable lists use
                    // the GVL text, and every other object uses the POU text. The object's name is
                    // inserted into it.
                    var message = deviceObject is IGVLObject
                                      ? string.Format(CultureInfo.InvariantCulture, Strings.RedundancyConfiguration_UnregisteredGvl, deviceObject.MetaObject.Name)
                                      : string.Format(CultureInfo.InvariantCulture, Strings.RedundancyConfiguration_UnregisteredPou, deviceObject.MetaObject.Name);

                    CompilationMessageStore.AddMessage(new Message(
                                                           projectHandle,

                                                           redundancyObject.MetaObject.ObjectGuid,

                                                           message,

                                                           Severity.Error));
                }
            }
        }
    }
}
