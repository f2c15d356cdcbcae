using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using static PELTELOR.ElreVia.Core.SystemInstances;
using CodeBase.CommonInterfaces;
using CodeBase.DeviceBinding;

namespace CodeBase.Mappings
{
    /// <summary>
    /// This class provides the save functionality so that the mapping variables can be saved back to the .XTI files. This is required to store the calculated
    /// address of a variable. This class is also attached to the project compile event.
    /// </summary>
    public class BaseMappingVariableUpdate : ISystemInstanceRequiresInitialization
    {
        /// <summary>Stores an instance of a <see cref="IEventManager"/>.</summary>
        private IEventManager _eventManager;

        /// <summary>Initializes a new instance of the <see cref="BaseMappingVariableUpdate" /> class.</summary>
        public BaseMappingVariableUpdate()
        {
        }

        /// <summary>Called when the system instance initialization is requested.</summary>
        public virtual void OnAllSystemInstancesAvailable()
        {
            // The compile hook is attached only once all system instances exist, since the event
            // manager is fetched from the instance factory.
            AttachEventManager();
        }

        /// <summary>Stores in the device object the information about variables updated in the API.</summary>
        /// <param name="projectHandle">The TwinCAT project handle.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", Justification = "This is necessary to update the property values in the MappingVariable object.")]
        protected void Save(int projectHandle)
        {
            CodeBase.DeviceBinding.DeviceAdapter deviceAdapter = new DeviceBinding.DeviceAdapter();
            // Only device binding types found in this class's own assembly are registered, so a
            // subclass in another assembly scans its own types.
            foreach (Type type in DeviceBindingScan.GetTypesFromAssembly(this.GetType().Assembly))
            {
                deviceAdapter.AddDeviceBindType(type);
            }

            // The devices are reloaded from the project on each save, so the values written back
            // are the ones currently stored in the project.
            IEnumerable<IDeviceBinding> deviceBindings = deviceAdapter.LoadDevices(projectHandle, false, true);
            List<IDeviceBinding> saveDeviceObjects = new List<IDeviceBinding>();
            foreach (IDeviceBinding deviceBinding in deviceBindings)
            {
                System.Type currentClass = deviceBinding.GetType();
                List<FieldInfo> fieldInfos = GetMappingVariables(currentClass);
                if (fieldInfos.Count > 0)
                {
                    foreach (FieldInfo fieldInfo in fieldInfos)
                    {
                        // A field whose value is null gives null here and is skipped.
                        MappingVariable mappingVariable = fieldInfo.GetValue(deviceBinding) as MappingVariable;
                        if (mappingVariable == null)
                        {
                            continue;
                        }

                        MappingVariable temp = mappingVariable;
                        // This self-assignment runs the property setter so the object records its
                        // current value as changed; removing it would skip writing the calculated
                        // address back.
                        temp.VariableName = temp.VariableName;
                    }

                    // A binding is added once for each kind of mapping field it holds, so one with
                    // both kinds appears twice in the save list.
                    saveDeviceObjects.Add(deviceBinding);
                }

                // Like the single-variable scan, this also looks at fields declared on the base
                // classes.
                fieldInfos = GetMultiMappingVariables(currentClass);
                if (fieldInfos.Count > 0)
                {
                    foreach (FieldInfo fieldInfo in fieldInfos)
                    {
                        var multiMappingVariable = fieldInfo.GetValue(deviceBinding) as MultiMappingVariable;
                        if (multiMappingVariable == null || multiMappingVariable.Variables == null)
                        {
                            continue;
                        }

                        // Assigning a fresh copy of the same variables runs the setter so the
                        // values are stored again.
                        multiMappingVariable.Variables = multiMappingVariable.Variables.ToArray();
                    }

                    saveDeviceObjects.Add(deviceBinding);
                }
            }

            // Only bindings that had at least one mapping field are saved; a binding with none is
            // left unchanged.
            deviceAdapter.SaveDevices(saveDeviceObjects, SaveMode.TryUseEditor, false);
        }

        /// <summary>Gets the mapping variables.</summary>
        /// <param name="deviceBindingType">Type of the device binding.</param>
        /// <returns>List of <see cref="FieldInfo"/> with type that equals <see cref="MappingVariable"/>.</returns>
        private static List<FieldInfo> GetMappingVariables(Type deviceBindingType)
        {
            var fieldInfos = new List<FieldInfo>();
            fieldInfos.AddRange(deviceBindingType.GetFields(
                 BindingFlags.Public |
                 BindingFlags.NonPublic |
                 BindingFlags.Instance |
                 BindingFlags.Static).Where(f => f.FieldType == typeof(MappingVariable)));

            if (deviceBindingType.BaseType != null)
            {
                // The walk goes up to System.Object, so private MappingVariable fields declared on
                // base classes are also found.
                fieldInfos.AddRange(GetMappingVariables(deviceBindingType.BaseType));
            }

            return fieldInfos;
        }
        
        /// <summary>Gets the multi mapping variables.</summary>
        /// <param name="deviceBindingType">Type of the device binding.</param>
        /// <returns>List of <see cref="FieldInfo"/> with type that equals <see cref="MultiMappingVariable"/>.</returns>
        private static List<FieldInfo> GetMultiMappingVariables(Type deviceBindingType)
        {
            var fieldInfos = new List<FieldInfo>();
            fieldInfos.AddRange(deviceBindingType.GetFields(
                 BindingFlags.Public |
                 BindingFlags.NonPublic |
                 BindingFlags.Instance |
                 BindingFlags.Static).Where(f => f.FieldType == typeof(MultiMappingVariable)));

            if (deviceBindingType.BaseType != null)
            {
                fieldInfos.AddRange(GetMultiMappingVariables(deviceBindingType.BaseType));
            }

            return fieldInfos;
        }
        
        /// <summary>Attaches the event manager.</summary>
        private void AttachEventManager()
        {
            _eventManager = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IEventManager>();
            // The handler is never detached, so each call adds another save per compile.
            _eventManager.OnBeforeCompile += OnBeforeCompile;
        }
        
        /// <summary>Called before the project is compiled so that the changes can be stored.</summary>
        /// <param name="sender">The <see cref="object"/>.</param>
        /// <param name="e">The <see cref="_3S.ElreVia.Core.LanguageModel.CompileEventArgs"/> instance containing the event data.</param>
        private void OnBeforeCompile(object sender, PELTELOR.ElreVia.Core.LanguageModel.CompileEventArgs e)
        {
            // The primary project is saved on every compile, whatever the compile event refers to.
            Save(Engine.Projects.PrimaryProject.Handle);
        }
    }
}
