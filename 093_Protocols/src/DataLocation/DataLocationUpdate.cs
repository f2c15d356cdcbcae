/*
 * Writes the size, base type and bit offset of each mapped variable into the device parameters
 * that name it. Device binding types are gathered through AddDeviceBindingType. Once all system
 * instances exist, the handler subscribes to the event manager's late language model event. When
 * that event fires, GetReferences lazily yields one ReferenceHelper per matching parameter, and
 * every parameter of the same device object shares a single DeviceEditor. The resolved values are
 * written through those editors, and each editor is saved once at the end.
 */
namespace Protocols.DataLocation
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using CodeBase;
    using CodeBase.CommonInterfaces;
    using CodeBase.DeviceBinding;
    using CodeBase.Mappings;
    using CodeBase.Objects;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// This singleton component is supposed to be used to update data location parameters to start addresses of target variables
    /// in localizations where it is mentioned.
    /// E.g. Data1RecLocation, may store starting address of target variable data1RecVar, and if it changes (location of variable),
    /// its starting address must be updated.
    /// </summary>
    [TypeGuid("{6f6e9f69-fe7c-432b-b3c5-38d6e206f7ed}")]
    [SystemInterface("Protocols.DataLocation.IDataLocationUpdate")]
    public partial class DataLocationUpdate : IDataLocationUpdate
    {
        /// <summary>
        /// Stays null until OnAllSystemInstancesCreated runs; the constructor only subscribes to
        /// that event.
        /// </summary>
        private IEventManager _eventManager;
        /// <summary>
        /// Passed to the DeviceAdapter as an array; while it is empty, the language model handler
        /// returns without doing anything.
        /// </summary>
        private List<Type> _deviceBindTypes;

        public DataLocationUpdate()
        {
            _deviceBindTypes = new List<Type>();
            ComponentManager.Singleton.AllSystemInstancesCreated += OnAllSystemInstancesCreated;
        }

        /// <inheritdoc/>
        public void AddDeviceBindingType(Type deviceBindingType)
        {
            // Duplicates are not filtered, so a type added twice reaches the DeviceAdapter twice.
            _deviceBindTypes.Add(deviceBindingType);
        }

        private void OnAllSystemInstancesCreated(object sender, EventArgs e)
        {
            _eventManager = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IEventManager>();
            _eventManager.OnAddLateLanguageModel += new LocalAddLanguageModelEventHandler(OnAddLateLanguageModel);
        }

        /// <summary>
        /// When the late language model of the primary project's application is added, each data
        /// location parameter gets the size, base type and bit offset of the variable it names;
        /// the device objects are saved afterwards. Variables that the application does not know
        /// are left to the verifiers.
        /// </summary>
        private void OnAddLateLanguageModel(object sender, AddLanguageModelEventArgs e)
        {
            var project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null || _deviceBindTypes.Count == 0)
            {
                return;
            }

            // Keyed by meta object stub so that all parameters of one device object are written
            // through one editor and that editor is saved once.
            var deviceEditors = new Dictionary<IMetaObjectStub, DeviceEditor>();
            var expressionFactory = new CodeBase.Expressions.ExpressionResumeFactory(project.Handle);
            // ToList runs the lazy GetReferences to the end, which reads every variable name and
            // creates every editor before any SetDataLocation write happens.
            foreach (var reference in GetReferences(project.Handle, deviceEditors).ToList())
            {
                // Empty or null names are skipped; a name the expression factory cannot resolve
                // gives null and is skipped too.
                var expression = string.IsNullOrEmpty(reference.VariableName) ? null : expressionFactory.GetExpression(reference.VariableName);
                if (expression == null)
                {
                    continue;
                }

                var isBit = expression.DataLocation != null && expression.DataLocation.IsBitLocation;
                // Falls back to the expression's own type when it has no base type, so baseType is
                // not null here.
                var baseType = expression.Type.BaseType ?? expression.Type;
                // A bit location writes 1 for both sizes and its bit number as the offset, e.g.
                // bit 3 gives 1, 1, class, 3; otherwise bytes become bits, e.g. Size 4 gives 32,
                // 32, class, 0.
                reference.SetDataLocation(isBit ? 1 : expression.Size * 8, isBit ? 1 : expression.Size * 8, baseType.Class, isBit ? expression.DataLocation.BitNr : 0);
            }

            foreach (var deviceEditor in deviceEditors.Values)
            {
                // Runs after all references have been written, so a device with several parameters
                // is saved only once.
                deviceEditor.Save(true);
            }
        }

        private bool HasMappingVariableAccessProvider(PropertyInfo propertyInfo)
        {
            // Used as the filter passed to GetParametersReferences, so only parameters whose
            // property carries MappingVariableAccessProviderAttribute are returned.
            return propertyInfo.GetCustomAttributes(typeof(MappingVariableAccessProviderAttribute), true).Any();
        }

        private IEnumerable<ReferenceHelper> GetReferences(int projectHandle, Dictionary<IMetaObjectStub, DeviceEditor> deviceEditors)
        {
            // This one instance serves only to read each parameter's variable name through
            // GetValue.
            var accessProvider = new MappingVariableAccessProviderAttribute();

            var devAdapter = new DeviceAdapter();
            devAdapter.AddDeviceBindType(_deviceBindTypes.ToArray());
            var parameterReferences = devAdapter.GetParametersReferences(projectHandle, HasMappingVariableAccessProvider);

            foreach (var paramRef in parameterReferences)
            {
                var mos = SystemInstances.ObjectMgr.GetMetaObjectStub(paramRef.ProjectHandle, paramRef.ObjectGuid);
                DeviceEditor deviceEditor = null;
                // Looks up the editor for this object or creates one; the same dictionary is later
                // walked by the caller to save all editors.
                if (!deviceEditors.ContainsKey(mos))
                {
                    deviceEditor = new DeviceEditor(mos.ProjectHandle, mos.ObjectGuid);
                    deviceEditors[mos] = deviceEditor;
                }
                else
                {
                    deviceEditor = deviceEditors[mos];
                }

                // The value is read through a DeviceEditorWrapper around the shared editor and
                // cast to string; it may be null or empty, which the caller skips.
                var variableName = (string)accessProvider.GetValue(new DeviceEditorWrapper(deviceEditor), paramRef);

                yield return new ReferenceHelper(mos, deviceEditor, paramRef, variableName);
            }
        }

        /// <summary>
        /// Pairs one parameter reference with its device editor and its variable name, and
        /// precomputes the sub-element paths that SetDataLocation writes.
        /// </summary>
        private class ReferenceHelper
        {
            private ParameterReference _paramRef;
            private DeviceEditor _deviceEditor;

            private string _addressSubElement;
            private string _sizeInBitsSubElement;
            private string _totalSizeInBitsSubElement;
            private string _baseTypeSubElement;
            private string _bitOffsetSubElement;

            public ReferenceHelper(IMetaObjectStub mos, DeviceEditor deviceEditor, ParameterReference paramRef, string variableName)
            {
                Mos = mos;
                _deviceEditor = deviceEditor;
                _paramRef = paramRef;
                VariableName = variableName;

                // The paths are built once per reference so that every write addresses the same
                // parameter's children.
                _addressSubElement = CombineSubElement(paramRef.SubElementPath, "Address");
                _sizeInBitsSubElement = CombineSubElement(paramRef.SubElementPath, "SizeInBits");
                _totalSizeInBitsSubElement = CombineSubElement(paramRef.SubElementPath, "TotalSizeInBits");
                _baseTypeSubElement = CombineSubElement(paramRef.SubElementPath, "BaseType");
                _bitOffsetSubElement = CombineSubElement(paramRef.SubElementPath, "BitOffset");
            }

            public IMetaObjectStub Mos { get; private set; }

            public IMetaObject MetaObject => _deviceEditor.GetObjectToRead();

            public string VariableName { get; private set; }

            public void SetDataLocation(int sizeInBits, int totalSizeInBits, TypeClass baseType, int bitOffset)
            {
                // All values are written as invariant-culture strings into sub-elements of the
                // same connector and parameter.
                _deviceEditor[_paramRef.ConnectorId, _paramRef.ParameterId, _sizeInBitsSubElement, true] = sizeInBits.ToString(CultureInfo.InvariantCulture);
                _deviceEditor[_paramRef.ConnectorId, _paramRef.ParameterId, _totalSizeInBitsSubElement, true] = totalSizeInBits.ToString(CultureInfo.InvariantCulture);
                // The TypeClass enum is stored as its integer value, not its name.
                _deviceEditor[_paramRef.ConnectorId, _paramRef.ParameterId, _baseTypeSubElement, true] = ((int)baseType).ToString(CultureInfo.InvariantCulture);
                _deviceEditor[_paramRef.ConnectorId, _paramRef.ParameterId, _bitOffsetSubElement, true] = bitOffset.ToString(CultureInfo.InvariantCulture);
            }

            private static string CombineSubElement(string first, string second)
            {
                // Example: path "Loc" gives "Loc/SizeInBits"; a null or empty path gives
                // "/SizeInBits", and the trim turns it into "SizeInBits".
                var result = string.Join("/", first, second).Trim('/');
                return result;
            }
        }
    }
}
