/*
 * Before each compile, checks the IEC 61850 server mapping bindings of the primary project and
 * adds compile errors for mismatches. The constructor waits for AllSystemInstancesCreated, which
 * subscribes OnBeforeCompile. That handler calls VerifyIec61850Mapping, which loads the mappings,
 * sorts them by their IEC 61850 access name, and passes them one at a time to a fresh Verifier.
 * Sorting puts equal names next to each other, so the Verifier only has to remember the previous
 * name to find duplicates.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using CodeBase.DeviceBinding;
using CodeBase.Messages;
using CodeBase.Mappings;

namespace Hadron.Iec61850
{
    using CodeBase.CommonInterfaces;
    using System;
    using Hadron.Bindings;

    /// <summary>
    /// This class verify Iec61850 mappings and create a message when an mismatch is detected.
    /// </summary>
    [TypeGuid("{d5ecb5b8-011b-4a16-948c-0c711941536c}")]
    [SystemInterface("Hadron.Iec61850.MappingsVerifier")]
    public class MappingsVerifier
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MappingsVerifier" /> class.
        /// </summary>
        public MappingsVerifier()
        {
            // Register Events
            ComponentManager.Singleton.AllSystemInstancesCreated += this.OnAllSystemInstancesCreated;
        }

        /// <summary>
        /// Loads every binding of the mapping type through DeviceAdapter and casts each one; the
        /// Select is deferred, so loading and casting happen when the caller enumerates.
        /// </summary>
        private static IEnumerable<Iec61850ServerMappingBinding> GetMappings(int projectHandle)
        {
            DeviceAdapter deviceAdapter = new DeviceAdapter(typeof(Iec61850ServerMappingBinding));
            IEnumerable<Iec61850ServerMappingBinding> mappings = deviceAdapter.LoadDevices(projectHandle, false, true).Select(deviceBinding => (Iec61850ServerMappingBinding)deviceBinding);
            return mappings;
        }

        #endregion

        #region Static Methods

        private static void VerifyIec61850Mapping()
        {
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;

            // Without a primary project or an active application, no mapping is checked and no
            // message is added.
            if (project == null || project.ActiveApplication == Guid.Empty)
            {
                return;
            }
            
            Verifier verifier = new Verifier(project);

            // The duplicate check in Verifier compares only adjacent mappings, so this ordering is
            // what lets it find repeats.
            var mappings = GetMappings(project.Handle).OrderBy(mapping => mapping.Iec61850MappingVariable.AccessName);
            
            foreach (var mapping in mappings)
            {
                verifier.VerifyMapping(mapping);
            }
        }

        #endregion

        #region Event Methods

        private void OnAllSystemInstancesCreated(object sender, EventArgs e)
        {
            // Register event to check compile dependency
            IEventManager eventManager = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IEventManager>();
            eventManager.OnBeforeCompile += this.OnBeforeCompile;
        }

        /// <summary>
        /// Event raised just before the compilation begins.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Need to know project handle and object guid being compiled.</param>
        private void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            VerifyIec61850Mapping();
        }

        #endregion

        /// <summary>
        /// One instance per verification run. It holds the expected GVL prefix of the active
        /// application and the access name of the previous mapping.
        /// </summary>
        private class Verifier
        {
            private readonly string _iec61850GvlName;

            /// <summary>
            /// Null for the first mapping, so that mapping is never reported as a repeat.
            /// </summary>
            private string _lastIec61850VariableName;
            
            public Verifier(IProject project)
            {
                IMetaObjectStub application = SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, project.ActiveApplication);
                // Example: application "App" gives the prefix "App.IEC61850_Generated_GVL.", so
                // "App.IEC61850_Generated_GVL.x" passes and "App.GVL.x" gets an error.
                _iec61850GvlName = application.Name + ".IEC61850_Generated_GVL.";
            }

            public void VerifyMapping(Iec61850ServerMappingBinding mapping)
            {
                MappingVariable iec61850MappingVariable = mapping.Iec61850MappingVariable;
                MappingVariable originMappingVariable = mapping.OriginMappingVariable;
                string iec61850VariableName = iec61850MappingVariable.AccessName;
                string originVariableName = originMappingVariable.AccessName;

                // If something is empty, this will be tested in MappingStructure Validate method
                if (string.IsNullOrWhiteSpace(iec61850VariableName) || string.IsNullOrWhiteSpace(originVariableName))
                {
                    return;
                }

                // With sorted input, three mappings sharing one name give messages for the second
                // and third.
                if (string.Equals(iec61850VariableName, _lastIec61850VariableName, StringComparison.OrdinalIgnoreCase))
                {
                    CreateMessage(
                        mapping,
                        string.Format(CultureInfo.InvariantCulture, Strings.MappingsVerifier_NotRepeatIec61850, iec61850MappingVariable.VariableName),
                        0);
                }

                // Updated even after a repeat is reported, so each name in a run of equal names is
                // compared with the one before it.
                _lastIec61850VariableName = iec61850VariableName;
                if (!iec61850VariableName.StartsWith(_iec61850GvlName, StringComparison.OrdinalIgnoreCase))
                {
                    CreateMessage(
                        mapping,
                        string.Format(CultureInfo.InvariantCulture, Strings.MappingsVerifier_MustBeIec61850, iec61850MappingVariable.VariableName),
                        0);
                }
            }

            private static void CreateMessage(Iec61850ServerMappingBinding mapping, string errorText, short positionOffset)
            {
                // The message number is 10002 plus the mapping index, e.g. index 3 gives 10005;
                // the error is attached to the binding's meta object.
                CompilationMessageStore.AddMessage(new Message(mapping.MetaObject.ProjectHandle, mapping.MetaObject.ObjectGuid, errorText, Severity.Error, false, 10002L + mapping.Index, positionOffset, 0));
            }
        }
    }
}
