/*
 * Maps classes that implement IDeviceBinding onto the parameters of device objects by reading
 * their attributes through reflection. Registering a type with AddDeviceBindType validates its
 * attributes and fills the per-type caches held in the fields: device match, property bindings,
 * value access providers, list header, IO mapping settings, verifiers and property descriptions.
 * Loading finds each registered type whose match accepts a device object, creates binding
 * instances and fills their properties from parameters or IO mappings. Saving writes property
 * values back through a device editor, resizes indexed parameter lists and restores IO mappings.
 * Verification runs class and property verifiers and posts failures to the compilation message
 * store. Loads, saves and lookups all read the caches, so a type must be registered before the
 * adapter is used with it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase.DeviceBinding.ParameterBinding;
using CodeBase.Extensions;
using CodeBase.Helper;
using CodeBase.Mappings;
using CodeBase.Messages;
using CodeBase.Verifiers;

namespace CodeBase.DeviceBinding
{
    /// <summary>
    /// Adapts device objects to IDeviceBinding types.
    /// </summary>
    public partial class DeviceAdapter : IDeviceAdapter
    {
        #region Fields

        /// <summary>
        /// Type codes of property types that can get a default range verifier in
        /// SetDefaultVerifier. String sits beside the numeric codes, so string properties that
        /// describe a range parameter qualify as well.
        /// </summary>
        private readonly TypeCode[] _typeCodesAcceptedNumericValue;

        /// <summary>
        /// Matcher for each registered binding type. It decides whether a device identification or
        /// meta object belongs to the type and finds the type's connector. Iterating this
        /// dictionary sets which types LoadDevices, GetDeviceTypes and GetDeviceDescriptions visit.
        /// </summary>
        private Dictionary<Type, IDeviceMatch> _deviceMatches;

        /// <summary>
        /// Binding types marked with EverythingOrNothingAttribute. For these, a missing list header
        /// or a missing bound parameter drops the whole binding, or all of its indexed instances,
        /// instead of loading it partly.
        /// </summary>
        private List<Type> _everythingOrNothingTypes;

        /// <summary>
        /// List header attribute per type. Its presence makes the type's parameters an indexed
        /// list. CreateParameterBinding and the protected GetParametersListHeader index this
        /// dictionary directly, so they need the entry.
        /// </summary>
        private Dictionary<Type, ParametersListHeaderAttribute> _parameterListHeaderAttributes;

        /// <summary>
        /// IO mapping settings per type. A type with an entry is loaded from the IO mappings of a
        /// parameter id range instead of one instance per list entry, and saving it also restores
        /// the mapping.
        /// </summary>
        private Dictionary<Type, IOMappingBindAttribute> _ioMappingBindAttributes;

        /// <summary>
        /// Property bindings per type, built once by SetPropertyBind. A type with no qualifying
        /// property gets no entry at all, which is why most readers check ContainsKey first.
        /// </summary>
        private Dictionary<Type, PropertyBindingList> _propertyBindingList;

        /// <summary>
        /// Value access providers keyed by property type, seeded with defaults in the constructor.
        /// SetPropertyBind looks them up by exact type, and the typeof(Enum) key serves every enum
        /// type.
        /// </summary>
        private Dictionary<Type, IValueAccessProvider> _valueAccessProviderAttributes;

        /// <summary>
        /// Class-level verifiers per type. An entry exists only when the type carries at least one
        /// verifier attribute.
        /// </summary>
        private Dictionary<Type, DeviceVerifierAttributeList> _deviceVerifierAttributes;

        /// <summary>
        /// Property descriptions per type, taken at registration from the newest device description
        /// the type's match accepts.
        /// </summary>
        private Dictionary<Type, PropertyDescriptionList> _propertyDescriptionList;

        /// <summary>
        /// Registered types in registration order, returned by the parameterless GetDeviceTypes. A
        /// type registered twice appears twice.
        /// </summary>
        private List<Type> _deviceTypeList;

        /// <summary>
        /// LoadValues reads this when a load is enumerated. When false, bindings that implement
        /// IPropertyReload have reloading suspended while their values are filled. Only the
        /// LoadDevices overload taking just a project handle changes it, and the value stays for
        /// later loads and ReloadDevice.
        /// </summary>
        private bool _isReloadProperties;

        /// <summary>
        /// Captures everything between the first '&gt;' and the last '&lt;' of a custom item's
        /// data; Singleline lets the capture span lines. For data such as "&lt;v&gt; 5 &lt;/v&gt;"
        /// the group is " 5 ", which GetCustomTag trims to "5".
        /// </summary>
        private Regex _customItemRegex = new Regex(">(.+)<", RegexOptions.Compiled | RegexOptions.Singleline);

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceAdapter"/> class.
        /// </summary>
        public DeviceAdapter()
        {
            _typeCodesAcceptedNumericValue = new[] { TypeCode.Byte, TypeCode.Decimal, TypeCode.Double, TypeCode.Int16, TypeCode.Int32, TypeCode.Int64, TypeCode.SByte, TypeCode.Single, TypeCode.UInt16, TypeCode.UInt32, TypeCode.UInt64, TypeCode.String };
            _deviceMatches = new Dictionary<Type, IDeviceMatch>();
            _everythingOrNothingTypes = new List<Type>();
            _parameterListHeaderAttributes = new Dictionary<Type, ParametersListHeaderAttribute>();
            _ioMappingBindAttributes = new Dictionary<Type, IOMappingBindAttribute>();
            _propertyBindingList = new Dictionary<Type, PropertyBindingList>();
            _valueAccessProviderAttributes = new Dictionary<Type, IValueAccessProvider>();
            _deviceVerifierAttributes = new Dictionary<Type, DeviceVerifierAttributeList>();
            _propertyDescriptionList = new Dictionary<Type, PropertyDescriptionList>();
            _deviceTypeList = new List<Type>();
            // Loads fill properties normally until a LoadDevices call asks otherwise.
            _isReloadProperties = true;

            // The defaults cover bool, byte, ushort, int, uint, long, float, enums (through the
            // Enum key), string and IEnumerable<string>. Any other property type needs its own
            // provider attribute, or an AddValueAccessProvider call before its binding type is
            // registered.
            _valueAccessProviderAttributes.Add(typeof(bool), new DefaultAccessProviders.DefaultBooleanAccessProvider());
            _valueAccessProviderAttributes.Add(typeof(byte), new DefaultAccessProviders.DefaultByteAccessProvider());
            _valueAccessProviderAttributes.Add(typeof(ushort), new DefaultAccessProviders.DefaultUInt16AccessProvider());
            _valueAccessProviderAttributes.Add(typeof(int), new DefaultAccessProviders.DefaultInt32AccessProvider());
            _valueAccessProviderAttributes.Add(typeof(uint), new DefaultAccessProviders.DefaultUInt32AccessProvider());
            _valueAccessProviderAttributes.Add(typeof(long), new DefaultAccessProviders.DefaultInt64AccessProvider());
            _valueAccessProviderAttributes.Add(typeof(float), new DefaultAccessProviders.DefaultSingleAccessProvider());
            _valueAccessProviderAttributes.Add(typeof(Enum), new DefaultAccessProviders.DefaultEnumAccessProvider());
            _valueAccessProviderAttributes.Add(typeof(string), new DefaultAccessProviders.DefaultStringAccessProvider());
            _valueAccessProviderAttributes.Add(typeof(IEnumerable<string>), new DefaultAccessProviders.DefaultCollectionStringAccessProvider());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceAdapter"/> class.
        /// </summary>
        /// <param name="deviceBindTypes">Device types to be registered.</param>
        public DeviceAdapter(params Type[] deviceBindTypes)
            : this()
        {
            // Types are registered right after the defaults are seeded, so a type listed here
            // cannot use a provider added later through AddValueAccessProvider. Registration
            // throws ArgumentException for a bound property type that has no provider.
            AddDeviceBindType(deviceBindTypes);
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// Returns the first property, public or not, instance or static, whose own
        /// PositionIdAttribute has the given position and offset; inherited attributes are not
        /// searched. Offsets compare as nullable values, so null matches only attributes without an
        /// offset and 5 matches only 5. Returns null when nothing matches. AddPointToVerify uses it
        /// to find a point's variable-name and size properties.
        /// </summary>
        public static PropertyInfo GetPropertyInfo(Type deviceBindingType, long positionId, short? offset = null)
        {
            var propInfos = deviceBindingType.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            foreach (var propInfo in propInfos)
            {
                var attr = propInfo.GetCustomAttributes(typeof(PositionIdAttribute), false).FirstOrDefault() as PositionIdAttribute;
                if (attr != null && attr.Position == positionId && attr.Offset == offset)
                {
                    return propInfo;
                }
            }

            return null;
        }

        /// <summary>
        /// Reload the values of <see cref="_3S.ElreVia.Core.Objects.IMetaObject"/> in <see cref="T:CodeBase.Mappings.MappingVariable"/> instance to normalize property changed binding messages.
        /// </summary>
        /// <param name="deviceBinding">The device binding where will reload values of <see cref="_3S.ElreVia.Core.Objects.IMetaObject"/> in <see cref="T:CodeBase.Mappings.MappingVariable"/> field or property.</param>
        public static void ReloadMappingVariables(IDeviceBinding deviceBinding)
        {
            // For each property or field declared exactly as MappingVariable, public or not, the
            // current VariableName is read and written back through reflection, with null turned
            // into an empty string. This runs the setter once for each non-null variable. Members
            // of any other declared type, including derived types, are left alone.
            var bindingFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            foreach (var prop in deviceBinding.GetType().GetProperties(bindingFlags))
            {
                if (prop.PropertyType == typeof(MappingVariable))
                {
                    // A null MappingVariable member is skipped.
                    var mappingVariable = prop.GetValue(deviceBinding, null);
                    if (mappingVariable == null)
                    {
                        continue;
                    }

                    // VariableName is looked up on the runtime type of the value, so a derived
                    // instance uses its own VariableName property.
                    var variableName = mappingVariable.GetType().GetProperty("VariableName");
                    var variableNameValue = variableName.GetValue(mappingVariable, null);
                    if (variableNameValue == null)
                    {
                        variableNameValue = string.Empty;
                    }

                    variableName.SetValue(mappingVariable, variableNameValue, null);
                }
            }

            // Fields get the same read-and-write-back treatment as properties.
            foreach (var field in deviceBinding.GetType().GetFields(bindingFlags))
            {
                if (field.FieldType == typeof(MappingVariable))
                {
                    var mappingVariable = field.GetValue(deviceBinding);
                    if (mappingVariable == null)
                    {
                        continue;
                    }

                    var variableName = mappingVariable.GetType().GetProperty("VariableName");
                    var variableNameValue = variableName.GetValue(mappingVariable, null);
                    if (variableNameValue == null)
                    {
                        variableNameValue = string.Empty;
                    }

                    variableName.SetValue(mappingVariable, variableNameValue, null);
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Adds a list of <see cref="Type"/> to be adapted. Allows you to add a list of different device types.
        /// </summary>
        /// <param name="deviceBindTypes">Device types to be registered.</param>
        public void AddDeviceBindType(params Type[] deviceBindTypes)
        {
            // Each type goes through the private single-type overload. An invalid type throws
            // ArgumentException, and the types before it in the array stay registered.
            foreach (var deviceBindType in deviceBindTypes)
            {
                AddDeviceBindType(deviceBindType);
            }
        }

        /// <summary>
        /// Returns the type of the devices supported by this adapter.
        /// </summary>
        /// <returns>A list of type of devices.</returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Does more work than a property should.")]
        public IEnumerable<Type> GetDeviceTypes()
        {
            // An iterator over the live list: registering a type while this enumeration is in
            // progress makes its next step throw InvalidOperationException.
            foreach (var type in _deviceTypeList)
            {
                yield return type;
            }
        }

        /// <summary>
        /// Returns the type of the device that supports by this adapter and with the corresponding object identification.
        /// </summary>
        /// <param name="projectHandle">The handle of the project.</param>
        /// <param name="objectGuid">The object Guid.</param>
        /// <returns>A list of type of devices.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "The parameter name is correct.")]
        public IEnumerable<Type> GetDeviceTypes(int projectHandle, Guid objectGuid)
        {
            // An unknown object id gives an empty sequence instead of an error.
            if (ObjectMgr.ExistsObject(projectHandle, objectGuid))
            {
                var mos = ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
                return GetDeviceTypes(mos);
            }

            return Enumerable.Empty<Type>();
        }

        /// <summary>
        /// Returns the type of the device that supports by this adapter and with the corresponding object identification.
        /// </summary>
        /// <param name="mos">The <see cref="IMetaObjectStub"/> of device object.</param>
        /// <returns>A list of type of devices.</returns>
        public IEnumerable<Type> GetDeviceTypes(IMetaObjectStub mos)
        {
            // A device object is identified by the first IDeviceProperty on its stub, without
            // loading the object. An explicit connector is loaded for reading and resolved to the
            // device it belongs to. Any other object type, a null stub, or a device without such a
            // property gives an empty sequence.
            if (mos != null && typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
            {
                var devProp = mos.Properties.OfType<IDeviceProperty>().FirstOrDefault();
                if (devProp != null)
                {
                    return GetDeviceTypes(devProp.DeviceIdentification);
                }
            }
            else if (mos != null && typeof(IExplicitConnector).IsAssignableFrom(mos.ObjectType))
            {
                // The connector object has to be loaded because the stub alone does not lead to
                // its device object.
                var connector = ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as IExplicitConnector;
                if (connector != null)
                {
                    var device = connector.GetDeviceObject();
                    if (device != null)
                    {
                        return GetDeviceTypes(device);
                    }
                }
            }

            return Enumerable.Empty<Type>();
        }

        public IEnumerable<Type> GetDeviceTypes(IMetaObject meta)
        {
            if (meta != null)
            {
                // If the wrapped object is not an IDeviceObject, the cast gives null and the
                // IDeviceObject overload returns an empty sequence.
                return GetDeviceTypes(meta.Object as IDeviceObject);
            }

            return Enumerable.Empty<Type>();
        }

        /// <summary>
        /// Returns the type of the device that supports by this adapter and with the corresponding object identification.
        /// </summary>
        /// <param name="device">The <see cref="IDeviceObject"/> of device.</param>
        /// <returns>A list of type of devices.</returns>
        public IEnumerable<Type> GetDeviceTypes(IDeviceObject device)
        {
            if (device != null)
            {
                return GetDeviceTypes(device.DeviceIdentification);
            }

            return Enumerable.Empty<Type>();
        }

        /// <summary>
        /// Returns the type of the device that supports by this adapter and with the corresponding object identification.
        /// </summary>
        /// <param name="deviceIdentification">The <see cref="IDeviceIdentification"/> of device.</param>
        /// <returns>A list of type of devices.</returns>
        public IEnumerable<Type> GetDeviceTypes(IDeviceIdentification deviceIdentification)
        {
            // Tests every registered match lazily, so one identification can yield several binding
            // types, and the test runs again on each enumeration. A null identification yields
            // nothing.
            if (deviceIdentification != null)
            {
                foreach (var pair in _deviceMatches)
                {
                    var type = pair.Key;
                    if (pair.Value.IsMatch(deviceIdentification))
                    {
                        yield return type;
                    }
                }
            }
        }

        /// <summary>
        /// Loads a list of <see cref="IDeviceBinding"/> instances from a list of objects.
        /// </summary>
        /// <param name="projectHandle">The handle of the project.</param>
        /// <param name="isTryUseEditor">if set to <c>true</c> uses the editor if editor is opened to get values, otherwise uses the saved values in the object.</param>
        /// <param name="isReloadProperties">If it's <c>false</c> the property reload is suspended while the values are loaded, otherwise, the properties will be reloaded</param>
        /// <returns>The list of <see cref="IDeviceBinding"/> instances mapped.</returns>
        public IEnumerable<IDeviceBinding> LoadDevices(int projectHandle, bool isTryUseEditor = false, bool isReloadProperties = true)
        {
            // The flag is kept in a field instead of being passed down. It also governs later
            // LoadDevices calls and ReloadDevice until this overload runs again. Because the
            // result is lazy, the value in effect when the sequence is enumerated is the one used.
            _isReloadProperties = isReloadProperties;
            return LoadDevices(projectHandle, ObjectMgr.GetAllObjects(projectHandle), isTryUseEditor);
        }

        /// <summary>
        /// Filters from a list of objects only those that are devices recognized by this adapter.
        /// </summary>
        /// <param name="projectHandle">The handle of the project.</param>
        /// <param name="objectGuids">The list of object Guid to be filtered.</param>
        /// <returns>The list of device object Guid.</returns>
        public IEnumerable<Guid> FilterDevicesGuids(int projectHandle, IEnumerable<Guid> objectGuids)
        {
            // A lazy filter; each Guid is checked through its meta object stub only when the
            // result is enumerated.
            return objectGuids.Where(objectGuid => IsValidDevice(projectHandle, objectGuid));
        }

        /// <summary>
        /// Determines whether the device is recognized by this adapter or not, based on its object Guid.
        /// </summary>
        /// <param name="projectHandle">The handle of the project.</param>
        /// <param name="objectGuid">The object Guid.</param>
        /// <returns>
        /// <c>true</c> if is a recognized device; otherwise, <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "The parameter name is correct.")]
        public bool IsValidDevice(int projectHandle, Guid objectGuid)
        {
            var mos = ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            return IsValidDevice(mos);
        }

        public bool IsValidDevice(IMetaObject metaObject)
        {
            // The meta object is reduced to a stub so the stub-based match test applies.
            return IsValidDevice(metaObject.ToMetaObjectStub());
        }

        /// <summary>
        /// Determines whether the device is recognized by this adapter or not, based on its <see cref="IMetaObjectStub"/>.
        /// </summary>
        /// <param name="mos">The <see cref="IMetaObjectStub"/> of device.</param>
        /// <returns>
        /// <c>true</c> if is a recognized device; otherwise, <c>false</c>.
        /// </returns>
        public bool IsValidDevice(IMetaObjectStub mos)
        {
            // Only device objects qualify here; explicit connectors, which LoadDevices accepts,
            // return false. The first registered match that accepts the stub ends the search.
            if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
            {
                foreach (var deviceMatch in _deviceMatches.Values)
                {
                    if (deviceMatch.IsMatch(mos))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Loads a list of <see cref="IDeviceBinding"/> instances from a list of objects.
        /// </summary>
        /// <param name="projectHandle">The handle of the project.</param>
        /// <param name="objectGuids">The list of object Guid containing possible device objects.</param>
        /// <param name="isTryUseEditor">if set to <c>true</c> uses the editor if editor is opened to get values, otherwise uses the saved values in the object.</param>
        /// <returns>The list of <see cref="IDeviceBinding"/> instances mapped.</returns>
        public IEnumerable<IDeviceBinding> LoadDevices(int projectHandle, IEnumerable<Guid> objectGuids, bool isTryUseEditor = false)
        {
            // A lazy pipeline. Each Guid becomes a stub, and only device objects and explicit
            // connectors are kept. Each kept object is read, from an open editor when
            // isTryUseEditor is set, and passed to the virtual single-object LoadDevices. The
            // resulting bindings are flattened into one sequence, and nothing is read until it is
            // enumerated.
            return objectGuids
                .Select(objectGuid => new { objectGuid, mos = ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid) })
                .Where(a => typeof(IDeviceObject).IsAssignableFrom(a.mos.ObjectType) || typeof(IExplicitConnector).IsAssignableFrom(a.mos.ObjectType))
                .Select(a => DeviceAdapter.GetReadableCopy(projectHandle, a.objectGuid, isTryUseEditor))
                .SelectMany(metaObject => LoadDevices(metaObject), (metaObject, deviceBinding) => deviceBinding);
        }

        /// <summary>
        /// Loads the <see cref="IDeviceBinding"/> instances from an object.
        /// </summary>
        /// <param name="projectHandle">The handle of the project.</param>
        /// <param name="objectId">The object Guid containing possible device object.</param>
        /// <param name="isTryUseEditor">if set to <c>true</c> uses the editor if editor is opened to get values, otherwise uses the saved values in the object.</param>
        /// <returns>The list of <see cref="IDeviceBinding"/> instances mapped.</returns>
        public IEnumerable<IDeviceBinding> LoadDevices(int projectHandle, Guid objectId, bool isTryUseEditor = false)
        {
            // A single Guid goes through the same filtering pipeline, so a non-device object gives
            // an empty sequence.
            return LoadDevices(projectHandle, new[] { objectId }, isTryUseEditor);
        }

        /// <summary>
        /// Loads a instance of <see cref="IDeviceBinding"/> from a meta object.
        /// </summary>
        /// <param name="metaObject">The meta object containing a device object.</param>
        /// <returns>The list of <see cref="IDeviceBinding"/> instances mapped.</returns>
        public virtual IEnumerable<IDeviceBinding> LoadDevices(IMetaObject metaObject)
        {
            // Every registered type is tried in turn, so one object can produce bindings of
            // several types. A type is used only when it finds a connector on the object and its
            // match also accepts the object.
            if (metaObject.Object is IDeviceObject || metaObject.Object is IExplicitConnector)
            {
                foreach (var pair in _deviceMatches)
                {
                    var deviceBindType = pair.Key;
                    var deviceMatch = pair.Value;
                    var connector = deviceMatch.FindConnector(metaObject);
                    if (connector != null && deviceMatch.IsMatch(metaObject))
                    {
                        // Types with an IO mapping attribute are loaded from mapped parameters
                        // only. The continue keeps them from also loading as plain parameter
                        // bindings.
                        if (_ioMappingBindAttributes.ContainsKey(deviceBindType))
                        {
                            foreach (var deviceBinding in LoadIoMappingValuesToDeviceBindings(deviceBindType, metaObject, connector))
                            {
                                yield return deviceBinding;
                            }

                            continue;
                        }

                        // Other types produce one binding, or one per list entry when the type is
                        // indexed.
                        foreach (var deviceBinding in LoadValuesToDevicesBindings(deviceBindType, metaObject))
                        {
                            yield return deviceBinding;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves a instance of <see cref="IDeviceBinding"/> to its meta object.
        /// </summary>
        /// <param name="deviceBinding">The instance of <see cref="IDeviceBinding"/> to be saved.</param>
        /// <param name="saveMode">Allows you to specify how the object should be saved.</param>
        /// <param name="groupId">Save only the properties in the group with this identification.</param>
        public void SaveDevice(IDeviceBinding deviceBinding, SaveMode saveMode = SaveMode.UseObjectManager, int? groupId = null)
        {
            // Saves one binding as a partial list: its index is kept, and existing list entries
            // beyond it stay in place.
            SaveDevices(new[] { deviceBinding }, saveMode, false, groupId);
        }

        /// <summary>
        /// Saves a list of <see cref="IDeviceBinding"/> to its meta object.
        /// </summary>
        /// <param name="deviceBindings">The list of instance of <see cref="IDeviceBinding"/> to be saved.</param>
        /// <param name="saveMode">Allows you to specify how the object should be saved.</param>
        /// <param name="isSavingCompleteList">if set to <c>true</c> the complete list of device bind will be saved.</param>
        /// <param name="groupId">Save only the properties in the group with this identification.</param>
        public void SaveDevices(IEnumerable<IDeviceBinding> deviceBindings, SaveMode saveMode = SaveMode.UseObjectManager, bool isSavingCompleteList = false, int? groupId = null)
        {
            // The first loop writes each binding's values into an editor held by the repository.
            // The second loop resizes list headers and saves each editor once. A binding whose
            // meta object no longer exists is skipped without notice.
            var savingDevices = new SavingDevices.SavingDeviceRepository();
            foreach (var deviceBinding in deviceBindings)
            {
                var deviceBindType = deviceBinding.GetType();
                var deviceBindingIndexed = deviceBinding as IDeviceIndexed;
                if (ObjectMgr.ExistsObject(deviceBinding.MetaObject))
                {
                    // Bindings are grouped by the repository per device and per binding type,
                    // which gives the per-type Count and MaxIndex used below.
                    var savingDevice = savingDevices.GetSavingDevice(deviceBinding, saveMode);
                    var savingDeviceBinding = savingDevice.GetSavingDeviceBinding(deviceBindType);

                    var deviceEditor = savingDevice.DeviceEditor;
                    // The binding is rebound to the editor's read view, so parameter references
                    // and later reads use the editor's state instead of the object the binding was
                    // loaded from.
                    deviceBinding.SetDeviceBinding(deviceEditor.GetObjectToRead());

                    // In complete-list mode, the first binding of a type on a device clears that
                    // device's verification points for the type. Only the points added during this
                    // save then remain.
                    if (savingDeviceBinding.Count == 1 && isSavingCompleteList)
                    {
                        PointsVerifier.ClearPoints(deviceBinding.MetaObject.ObjectGuid, deviceBindType);
                    }

                    // In complete-list mode, indexed bindings are renumbered in the order given.
                    // If Count reads 1, 2 and 3 for three bindings of one type on one device,
                    // their indexes become 0, 1 and 2.
                    if (deviceBindingIndexed != null && isSavingCompleteList)
                    {
                        deviceBindingIndexed.Index = savingDeviceBinding.Count - 1;
                    }

                    if (_propertyBindingList.ContainsKey(deviceBindType))
                    {
                        foreach (var propertyBinding in _propertyBindingList[deviceBindType])
                        {
                            var parameterBind = propertyBinding.ParameterBind;
                            // Properties without a provider, such as those carrying only a
                            // PositionId or verifiers, are not written.
                            if (propertyBinding.ValueAccessProvider != null)
                            {
                                // With a group id, only properties whose parameter binding has
                                // that group are written. The nullable comparison also skips
                                // properties whose group is null.
                                if (groupId.HasValue && groupId != propertyBinding.ParameterBind.GroupId)
                                {
                                    continue;
                                }

                                // The reference depends on the binding, so an indexed binding's
                                // Index selects its list entry.
                                var parameterReference = parameterBind.GetParameterReference(deviceBinding);
                                var propertyValue = propertyBinding.PropertyInfo.GetValue(deviceBinding, null);

                                var parameterIndexedBind = parameterBind as CodeBase.DeviceBinding.ParameterBinding.ParameterIndexedBind;
                                // An indexed parameter missing from the editor is created first,
                                // so the write below has a target, unless the binding ignores
                                // missing parameters.
                                if (parameterIndexedBind != null && !deviceEditor.ContainsDataElement(parameterReference) && !parameterBind.IgnoreWhenNonExistent)
                                {
                                    parameterIndexedBind.AddParameter(deviceEditor, parameterReference.ParameterId);
                                }

                                // A missing parameter whose binding has IgnoreWhenNonExistent set
                                // is left out; in every other case the provider writes the
                                // property value.
                                if (deviceEditor.ContainsDataElement(parameterReference) || !parameterBind.IgnoreWhenNonExistent)
                                {
                                    propertyBinding.ValueAccessProvider.SetValue(deviceEditor, parameterReference, propertyValue);
                                }
                            }
                        }
                    }

                    if (deviceBindingIndexed != null)
                    {
                        // MaxIndex tracks the highest index saved per device and type; in partial
                        // saves it sets the new list length.
                        savingDeviceBinding.MaxIndex = Math.Max(savingDeviceBinding.MaxIndex, deviceBindingIndexed.Index);
                    }

                    if (_ioMappingBindAttributes.ContainsKey(deviceBindType))
                    {
                        // IO mapping types write their mapping back to the parameter that
                        // IndexOffset names, on the editor's modifiable object.
                        var connector = _deviceMatches[deviceBindType].FindConnector(deviceEditor.GetObjectToModify());
                        RestoreIoMappingValuesToDeviceBinding(deviceBinding, connector);

                        var exConnector = connector as IConnector9;
                        if (exConnector != null)
                        {
                            // An IConnector9 connector is switched to AlwaysMapping when it is not
                            // already.
                            if (!exConnector.AlwaysMapping)
                            {
                                exConnector.AlwaysMapping = true;
                            }
                        }
                    }

                    // Records a verification point for the saved binding when its type carries a
                    // PointAttribute.
                    AddPointToVerify(deviceBinding);
                }
            }

            foreach (var savingDevice in savingDevices)
            {
                foreach (var deviceBindType in savingDevice.GetAllDeviceBindingTypes())
                {
                    var savingDeviceBinding = savingDevice.GetSavingDeviceBinding(deviceBindType);
                    // Only types with a list header are resized.
                    if (_parameterListHeaderAttributes.ContainsKey(deviceBindType))
                    {
                        var parametersListHeader = GetParametersListHeader(deviceBindType, savingDevice.DeviceEditor.GetObjectToRead());
                        // A complete list sets the header length to the number of bindings saved;
                        // a partial save only grows it to cover the highest saved index. For
                        // example, with header Count 5, a complete save of 3 bindings gives 3. A
                        // partial save with MaxIndex 6 gives 7, and with MaxIndex 2 the length
                        // stays 5.
                        var newParameterCount = isSavingCompleteList ? savingDeviceBinding.Count : Math.Max(parametersListHeader.Count, savingDeviceBinding.MaxIndex + 1);
                        // Shrinking removes the surplus parameters. With FirstParameterId 1000,
                        // old Count 5 and new count 3, parameters 1003 and 1004 are removed. A new
                        // count of 0 removes nothing here, though the header is still set to 0.
                        if (newParameterCount > 0 && newParameterCount < parametersListHeader.Count)
                        {
                            var connector = _deviceMatches[deviceBindType].FindConnector(savingDevice.DeviceEditor.GetObjectToModify());
                            for (int i = newParameterCount; i < parametersListHeader.Count; i++)
                            {
                                long parameterId = parametersListHeader.FirstParameterId + i;
                                connector.HostParameterSet.RemoveParameter(parameterId);
                            }
                        }

                        // The header is written into the editor; it reaches the object when the
                        // editor is saved below.
                        parametersListHeader.Count = newParameterCount;
                        parametersListHeader.Save(savingDevice.DeviceEditor);
                    }
                }

                // Each editor is saved once, after all its bindings and header changes, and only
                // when the saving device reports MustSave.
                if (savingDevice.MustSave)
                {
                    savingDevice.DeviceEditor.Save(true);
                }
            }
        }

        /// <summary>
        /// Fills the values of a instance <see cref="IDeviceBinding"/> based on the current values in the meta object.
        /// </summary>
        /// <param name="deviceBinding">The device binding to be refreshed.</param>
        public void ReloadDevice(IDeviceBinding deviceBinding)
        {
            // Reloads from the object the binding currently points to. A binding without a meta
            // object or connector, or whose type has no property bindings, is left as it is.
            LoadValues(deviceBinding);
        }

        /// <summary>
        /// Clears the parameters list of a device.
        /// </summary>
        /// <param name="deviceBindingType">The type of the device binding related to device to be cleared.</param>
        /// <param name="deviceEditor">The device editor to allow you to modify the device.</param>
        public void CleanParametersList(Type deviceBindingType, DeviceEditorWrapper deviceEditor)
        {
            var metaO = deviceEditor.GetObjectToRead();
            var headerDataElement = GetParametersListHeader(deviceBindingType, metaO);
            // For example, FirstParameterId 1000 and Count 3 give lastParameterId 1002, so
            // parameters 1000 to 1002 are removed; with Count 0 the loop does not run.
            var lastParameterId = headerDataElement.FirstParameterId + headerDataElement.Count - 1;
            // The connector is chosen by the header's connector id, not through the type's device
            // match.
            var connector = DeviceBindHelper.GetConnector(metaO, c => c.ConnectorId == headerDataElement.ConnectorId);
            for (var parameterId = headerDataElement.FirstParameterId; parameterId <= lastParameterId; parameterId++)
            {
                connector.HostParameterSet.RemoveParameter(parameterId);
            }

            // The header is reset and saved through the editor, and the type's verification points
            // for the object are cleared. The editor itself is not saved here; the IMetaObject
            // overload does that.
            headerDataElement.Count = 0;
            headerDataElement.Save(deviceEditor);
            PointsVerifier.ClearPoints(metaO.ObjectGuid, deviceBindingType);
        }

        /// <summary>
        /// Clears the parameters list of a device.
        /// </summary>
        /// <param name="deviceBindingType">The type of the device binding related to device to be cleared.</param>
        /// <param name="metaObject">The meta object of device.</param>
        [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters", Justification = "This is valid rule in this case.")]
        public void CleanParametersList(Type deviceBindingType, IMetaObject metaObject)
        {
            // Wraps the meta object in its own editor, clears the list, then saves that editor.
            var deviceEditor = new DeviceEditorWrapper(metaObject);
            CleanParametersList(deviceBindingType, deviceEditor);
            deviceEditor.Save(true);
        }

        /// <summary>
        /// Verifies the device bind data.
        /// </summary>
        /// <param name="deviceBinding">The device binding to be verified.</param>
        /// <param name="isInsertMessage">If the verification fails, insert a message in the compilation messages list, if it's <c>true</c> and not inserts, if it's <c>false</c>.</param>
        /// <returns><c>true</c> if any verification failed; otherwise, <c>false</c>.</returns>
        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily", Justification = "The cast is part of a conditional and happens only if the type involved is complimentary.")]
        public bool Verifier(IDeviceBinding deviceBinding, bool isInsertMessage = true)
        {
            var deviceBindType = deviceBinding.GetType();
            var hasError = false;
            // Class-level verifiers run first; property verifiers follow.
            if (_deviceVerifierAttributes.TryGetValue(deviceBindType, out var deviceVerifierAttributeList))
            {
                foreach (var verifier in deviceVerifierAttributeList)
                {
                    if (!verifier.Verifier(deviceBinding))
                    {
                        // DO while is the correct here, it's not a mistake
                        var multiMessagesVerifier = verifier as IMultipleMessagesVerifier;
                        // Each failing verifier adds at least one message. One that implements
                        // IMultipleMessagesVerifier adds another for each successful MoveNext.
                        // Messages use position -1 and offset 0 unless the verifier is
                        // IPositionable. hasError is set even when isInsertMessage is false.
                        do
                        {
                            if (isInsertMessage)
                            {
                                CompilationMessageStore.AddMessage(CreateMessage(deviceBinding, verifier, -1, 0, 0));
                            }

                            hasError = true;
                        }
                        while (multiMessagesVerifier != null && multiMessagesVerifier.MoveNext());
                    }
                }
            }

            // Every bound property is then checked. The |= keeps the flag once set while the
            // remaining properties still run, so all their messages get inserted.
            if (_propertyBindingList.TryGetValue(deviceBindType, out var propertyBindingList))
            {
                foreach (var propertyBinding in propertyBindingList)
                {
                    hasError |= VerifyProperty(deviceBinding, propertyBinding, isInsertMessage);
                }
            }

            return hasError;
        }

        /// <summary>
        /// Verify only the property data.
        /// </summary>
        /// <param name="deviceBinding">The device binding to be verified.</param>
        /// <param name="propertyName">The name of the property to be verified, if it's null verifies all properties.</param>
        /// <returns>The first verification message of the property, or null if there is none.</returns>
        public Message Verifier(IDeviceBinding deviceBinding, string propertyName)
        {
            var deviceBindType = deviceBinding.GetType();
            if (_propertyBindingList.ContainsKey(deviceBindType))
            {
                // The loop returns on its first pass, so only the first property that passes the
                // filter is checked, and only its first failing verifier's message is returned.
                // Positions here are the fixed -1 values, not ones computed from the binding.
                foreach (var property in _propertyBindingList[deviceBindType].Where(property => property.PropertyInfo.Name == propertyName || propertyName == null))
                {
                    return VerifyProperty(deviceBinding, property, -1, -1, -1).FirstOrDefault();
                }
            }

            return null;
        }

        /// <summary>
        /// Insert a message in the compilation message store. This messags will be show in the verifyers list.
        /// </summary>
        /// <param name="deviceBinding">The device binding to be verified.</param>
        /// <param name="propertyName">The name of the property related to message.</param>
        /// <param name="errorMessageFormat">The error message format to be show.</param>
        /// <param name="errorMessageArgs">The error message format's args to be show.</param>
        public void NotifyError(IDeviceBinding deviceBinding, string propertyName, string errorMessageFormat, params string[] errorMessageArgs)
        {
            // Formats with the invariant culture; a format needing more arguments than given
            // throws FormatException.
            var errorMessage = string.Format(CultureInfo.InvariantCulture, errorMessageFormat, errorMessageArgs);
            NotifyError(deviceBinding, propertyName, errorMessage);
        }

        /// <summary>
        /// Insert a message in the compilation message store. This messags will be show in the verifyers list.
        /// </summary>
        /// <param name="deviceBinding">The device binding to be verified.</param>
        /// <param name="propertyName">The name of the property related to message.</param>
        /// <param name="errorMessage">The error message to be show.</param>
        public void NotifyError(IDeviceBinding deviceBinding, string propertyName, string errorMessage)
        {
            // Only properties that have a description are reported; an unknown name or an
            // unregistered type returns silently.
            var propertyBinding = GetPropertyDescription(deviceBinding.GetType(), propertyName)?.PropertyBinding;
            if (propertyBinding == null)
            {
                return;
            }

            // Position and offset come from the property's PositionId plus the binding's index, as
            // GetPositionOffset computes them.
            var positionAndOffset = GetPositionOffset(deviceBinding, propertyBinding);
            var position = positionAndOffset.Item1;
            var offset = positionAndOffset.Item2;

            // Reported as an Error that does not deny saving, with length -1.
            CompilationMessageStore.AddMessage(CreateMessage(deviceBinding, errorMessage, Severity.Error, false, position, offset, -1));
        }

        /// <summary>
        /// Link a new <see cref="IValueAccessProvider"/> to be used instead of the adapter core's default.
        /// </summary>
        /// <param name="type">The type where it get and set value.</param>
        /// <param name="valueAccessProvider">The value access provider used to get and set value.</param>
        public void AddValueAccessProvider(Type type, IValueAccessProvider valueAccessProvider)
        {
            // Replaces an existing provider, defaults included. Only types registered afterwards
            // pick it up, because SetPropertyBind copies the provider into each PropertyBinding.
            if (_valueAccessProviderAttributes.ContainsKey(type))
            {
                _valueAccessProviderAttributes[type] = valueAccessProvider;
                return;
            }

            _valueAccessProviderAttributes.Add(type, valueAccessProvider);
        }

        /// <summary>
        /// Determines if the given type has a relation with a parameter of a device in a certain position.
        /// </summary>
        /// <param name="deviceBindingType">The type of the device binding.</param>
        /// <param name="position">The parameter identification in the device.</param>
        /// <returns><c>true</c> if has a link with the parameter; otherwise, <c>false</c>.</returns>
        public bool CanSelect(Type deviceBindingType, long position)
        {
            // Compares only the position, ignoring offsets; an unregistered type returns false.
            if (_propertyBindingList.ContainsKey(deviceBindingType))
            {
                foreach (var propertyBinding in _propertyBindingList[deviceBindingType])
                {
                    var posIdAttr = propertyBinding.PositionId;
                    if (posIdAttr != null && posIdAttr.Position == position)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the type of the devices supported by this adapter.
        /// </summary>
        /// <returns>A list of device description.</returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Does more work than a property should.")]
        public IEnumerable<IDeviceDescription> GetDeviceDescriptions()
        {
            // Yields the newest description each registered match accepts; matches with none are
            // skipped.
            foreach (var deviceMatch in _deviceMatches.Values)
            {
                var deviceDescription = GetDeviceDescription(deviceMatch);
                if (deviceDescription != null)
                {
                    yield return deviceDescription;
                }
            }
        }

        public PropertyDescription GetPropertyDescription(Type deviceBindingType, string propertyName)
        {
            // Returns null for an unregistered type or an unknown name, and throws when two
            // descriptions share the name.
            return _propertyDescriptionList.ContainsKey(deviceBindingType) ? _propertyDescriptionList[deviceBindingType].GetPropertyDescriptionByName(propertyName) : null;
        }

        public IEnumerable<PropertyDescription> GetPropertyDescriptions(Type deviceBindingType)
        {
            // Returns an array copy, so callers cannot change the cached list.
            return _propertyDescriptionList.ContainsKey(deviceBindingType) ? _propertyDescriptionList[deviceBindingType].ToArray() : Enumerable.Empty<PropertyDescription>();
        }

        /// <summary>
        /// Gets the custom tag text.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <param name="customTagName">Name of the custom tag.</param>
        /// <returns>A content of custom tag or null if not found.</returns>
        public string GetCustomTag(IDeviceBinding deviceBinding, string customTagName)
        {
            // Uses the binding's runtime type and its meta object.
            return GetCustomTag(deviceBinding.GetType(), deviceBinding.MetaObject, customTagName);
        }

        /// <summary>
        /// Gets the custom tag text.
        /// </summary>
        /// <param name="deviceBindingType">Type of the device binding.</param>
        /// <param name="deviceObject">The device object.</param>
        /// <param name="customTagName">Name of the custom tag.</param>
        /// <returns>A content of custom tag or null if not found.</returns>
        public string GetCustomTag(Type deviceBindingType, IDeviceObject deviceObject, string customTagName)
        {
            return GetCustomTag(deviceBindingType, deviceObject.MetaObject, customTagName);
        }

        /// <summary>
        /// Gets the custom tag text.
        /// </summary>
        /// <param name="deviceBindingType">Type of the device binding.</param>
        /// <param name="metaObject">The meta object.</param>
        /// <param name="customTagName">Name of the custom tag.</param>
        /// <returns>A content of custom tag or null if not found.</returns>
        public string GetCustomTag(Type deviceBindingType, IMetaObject metaObject, string customTagName)
        {
            // The type must be registered, or the lookup throws KeyNotFoundException. Names
            // compare case-insensitively. The first item with that name whose data matches the
            // regex supplies the result; named items whose data does not match are passed over.
            foreach (ICustomItem customProp in _deviceMatches[deviceBindingType].FindConnector(metaObject).CustomItems)
            {
                if (customProp.Name.Equals(customTagName, StringComparison.OrdinalIgnoreCase))
                {
                    var match = _customItemRegex.Match(customProp.Data);
                    if (match.Success)
                    {
                        // Only spaces and line breaks are trimmed; tabs inside the tag stay.
                        return match.Groups[1].Value.Trim(' ', '\r', '\n');
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the data element related to a device bind type.
        /// </summary>
        /// <param name="deviceBindingType">The device bind type.</param>
        /// <param name="metaObject">The device object container.</param>
        /// <param name="propertyDescription">The description of the bind property.</param>
        /// <returns>The data element commonly a parameter.</returns>
        public virtual IDataElement GetDataElement(Type deviceBindingType, IMetaObject metaObject, PropertyDescription propertyDescription)
        {
            // The parameter binding resolves its data element on the connector the type's match
            // finds in the meta object.
            var connector = _deviceMatches[deviceBindingType].FindConnector(metaObject);
            return propertyDescription.PropertyBinding.ParameterBind.GetDataElement(connector);
        }

        /// <summary>
        /// Gets the list header parameter using the device bind attribute.
        /// </summary>
        /// <param name="deviceBindType">The device bind type to extract list header parameter.</param>
        /// <returns>The <see cref="ParametersListHeader"/> instance or null if not exists.</returns>
        public ParametersListHeader GetParametersListHeader(Type deviceBindType)
        {
            ParametersListHeader parametersListHeader = null;
            if (_parameterListHeaderAttributes.ContainsKey(deviceBindType))
            {
                // Independent of any project object: the header is read from device descriptions
                // the type's match accepts, and the first description whose connector yields a
                // header wins. The result is null when the type has no header attribute or no
                // description yields one.
                long parameterId = _parameterListHeaderAttributes[deviceBindType].HeaderId;
                foreach (var deviceDescription in GetDeviceDescriptions())
                {
                    var deviceIdentification = deviceDescription.DeviceIdentification;
                    if (_deviceMatches[deviceBindType].IsMatch(deviceIdentification))
                    {
                        // Looks in the description's connectors, not in a project object.
                        var connector = _deviceMatches[deviceBindType].FindConnector(deviceDescription.Connectors);
                        if (connector != null)
                        {
                            parametersListHeader = ParametersListHeader.GetParametersListHeader(connector, parameterId);
                            if (parametersListHeader != null)
                            {
                                return parametersListHeader;
                            }
                        }
                    }
                }
            }

            return parametersListHeader;
        }

        /// <summary>
        /// Gets the list header parameter using the device bind attribute.
        /// </summary>
        /// <param name="metaObject">The meta to extract the list header parameter.</param>
        /// <returns>
        /// The <see cref="ParametersListHeader"/> instance or null if not exists.
        /// </returns>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "Match the parameter name in the method.")]
        public ParametersListHeader GetParametersListHeader(IMetaObject metaObject)
        {
            var deviceObject = DeviceBindHelper.GetDeviceObject(metaObject);
            if (deviceObject != null)
            {
                // Uses the first registered type that matches the device; other matching types are
                // not considered. The result is null when there is no device or no match.
                var deviceBindType = GetDeviceTypes(deviceObject.DeviceIdentification).FirstOrDefault();
                if (deviceBindType != null)
                {
                    return GetParametersListHeader(deviceBindType, metaObject);
                }
            }

            return null;
        }

        /// <summary>
        /// Determines whether [has parameter list header] [the specified device object].
        /// </summary>
        /// <param name="deviceObject">The device object.</param>
        /// <returns>True if it has, otherwise false.</returns>
        public bool HasParameterListHeader(IDeviceObject deviceObject)
        {
            // The device object's meta object goes through the same type lookup.
            return GetParametersListHeader(deviceObject.MetaObject) != null;
        }

        /// <summary>
        /// Determines whether [has parameter list header] [the specified meta object].
        /// </summary>
        /// <param name="metaObject">The meta object.</param>
        /// <returns>True if exits, otherwise false.</returns>
        public bool HasParameterListHeader(IMetaObject metaObject)
        {
            return GetParametersListHeader(metaObject) != null;
        }

        /// <summary>
        /// Gets the position identification using the Device Bind type and property name.
        /// </summary>
        /// <param name="deviceBindType">Device Bind Type.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>The position identification if exists, otherwise null.</returns>
        public PositionIdAttribute GetPositionId(Type deviceBindType, string propertyName)
        {
            if (_propertyBindingList.ContainsKey(deviceBindType))
            {
                // Takes the first binding with that property name; the result is null for an
                // unknown type or name, or when the property has no PositionId.
                var propertyBinding = _propertyBindingList[deviceBindType].FirstOrDefault(propBinding => propBinding.PropertyInfo.Name == propertyName);
                if (propertyBinding != null && propertyBinding.PositionId != null)
                {
                    return propertyBinding.PositionId;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the value access provider related to a specific type.
        /// </summary>
        /// <param name="type">The type to be find.</param>
        /// <returns>The value access provider.</returns>
        public IValueAccessProvider GetValueAccessProvider(Type type)
        {
            // Looks up by exact type: an unknown type throws KeyNotFoundException, and enum types
            // must be looked up as typeof(Enum).
            return _valueAccessProviderAttributes[type];
        }

        /// <summary>
        /// Gets the connector of a device.
        /// </summary>
        /// <param name="deviceBindingType">The device binding type to be used in finding the device.</param>
        /// <param name="metaObject">The meta object that contains the device.</param>
        /// <returns>The connector.</returns>
        public IConnector GetDeviceConnector(Type deviceBindingType, IMetaObject metaObject)
        {
            // The type must be registered; otherwise KeyNotFoundException is thrown.
            return _deviceMatches[deviceBindingType].FindConnector(metaObject);
        }

        /// <summary>
        /// Gets the connector of a device.
        /// </summary>
        /// <param name="deviceBinding">The device binding of the device.</param>
        /// <returns>The connector.</returns>
        public IConnector GetDeviceConnector(IDeviceBinding deviceBinding)
        {
            return GetDeviceConnector(deviceBinding.GetType(), deviceBinding.MetaObject);
        }

        /// <summary>
        /// Gets the <see cref="IOMappingBindAttribute" /> class associated with a device bind type.
        /// </summary>
        /// <param name="deviceBindingType">Type of the device binding, this type must be registered.</param>
        /// <returns>The <see cref="IOMappingBindAttribute" /> instance, otherwise, <c>null</c>.</returns>
        /// <seealso cref="CodeBase.DeviceBinding.IOMappingBindAttribute"/>
        /// <seealso cref="System.Type"/>
        public IOMappingBindAttribute GetIOMappingBindAttribute(Type deviceBindingType)
        {
            // Returns null for an unregistered type or a type without the attribute.
            if (_ioMappingBindAttributes.ContainsKey(deviceBindingType))
            {
                return _ioMappingBindAttributes[deviceBindingType];
            }

            return null;
        }

        /// <summary>
        /// Gets the parameter references of the bound properties accepted by the predicate in all devices of the project.
        /// </summary>
        /// <param name="projectHandle">The handle of the project.</param>
        /// <param name="match">The match delegate.</param>
        /// <returns>The enumerable of parameters references.</returns>
        [SuppressMessage("Microsoft.StyleCop.CSharp.ReadabilityRules", "SA1102:QueryClauseMustFollowPreviousClause", Justification = "Was included white spaces to clean the code.")]
        public IEnumerable<ParameterReference> GetParametersReferences(int projectHandle, Predicate<PropertyInfo> match)
        {
            // Groups the property bindings the predicate accepts by binding type. Types with no
            // accepted property get no entry and are skipped below.
            var propertiesBindings = (from pair in _propertyBindingList
                                      from propertyBinding in pair.Value
                                      where match(propertyBinding.PropertyInfo)
                                      select new { pair, propertyBinding })
                                     .GroupBy(a => a.pair.Key, a => a.propertyBinding)
                                     .ToDictionary(g => g.Key);

            // A lazy query. For every device in the project and every registered match that
            // accepts it, each accepted property adds one reference per parameter id in its range,
            // all with the property's sub-element path. For explicit connectors the references
            // point at the connector's own object.
            return from deviceObject in ObjectMgr.GetAllDevices(projectHandle)
                   from pair in _deviceMatches
                   where pair.Value.IsMatch(deviceObject)
                   let deviceBindType = pair.Key
                   where propertiesBindings.ContainsKey(deviceBindType)
                   let connector = GetMetaObjectAndConnector(deviceBindType, deviceObject)
                   from property in propertiesBindings[deviceBindType]
                   from parameterId in GetParametersIdsRange(deviceBindType, connector.Item1, property.ParameterBind)
                   select new ParameterReference(projectHandle, connector.Item1.ObjectGuid, connector.Item2.ConnectorId, parameterId, property.ParameterBind.SubElementPath);

            (IMetaObject, IConnector) GetMetaObjectAndConnector(Type deviceBindType, IDeviceObject deviceObject)
            {
                var metaObject = deviceObject.MetaObject;
                var connector = GetDeviceConnector(deviceBindType, metaObject);
                // An explicit connector lives as a sub-object of the device. It is found among the
                // device's sub-objects by connector id, and its meta object and connector replace
                // the device's.
                if (connector.IsExplicit)
                {
                    var explicitConnector = ObjectMgr.GetAllObjects<IExplicitConnector>(projectHandle, metaObject.SubObjectGuids)
                        .Where(c => c.ConnectorId == connector.ConnectorId)
                        .FirstOrDefault();
                    return (explicitConnector.MetaObject, explicitConnector);
                }

                return (metaObject, connector);
            }
        }

        /// <summary>
        /// Gets the property binding list from a device bind type.
        /// </summary>
        /// <param name="deviceBindingType">The device binding type.</param>
        /// <returns>IEnumerable of property binding.</returns>
        internal PropertyBindingList GetPropertyBindingList(Type deviceBindingType)
        {
            // Unknown types get a new empty list; adding to it registers nothing.
            if (_propertyBindingList.ContainsKey(deviceBindingType))
            {
                return _propertyBindingList[deviceBindingType];
            }

            return new PropertyBindingList();
        }

        protected static IMetaObject GetReadableCopy(int projectHandle, Guid objectGuid, bool isTryUseEditor)
        {
            // When requested and an editor is open for the object, the editor's read view is used
            // so unsaved edits are seen. Otherwise the stored object is read.
            if (isTryUseEditor)
            {
                var editor = Engine.EditorManager.GetCurrentEditor(projectHandle, objectGuid);
                if (editor != null)
                {
                    return editor.GetObjectToRead();
                }
            }

            return ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
        }

        protected ParametersListHeader GetParametersListHeader(Type deviceBindType, IMetaObject metaObject)
        {
            // Requires a list header attribute and a registered match for the type; the indexers
            // throw KeyNotFoundException otherwise.
            var parameterId = _parameterListHeaderAttributes[deviceBindType].HeaderId;
            return ParametersListHeader.GetParametersListHeader(_deviceMatches[deviceBindType].FindConnector(metaObject), parameterId);
        }

        #endregion

        #region Private Methods

        private static IEnumerable<Message> VerifyProperty(IDeviceBinding deviceBinding, PropertyBinding propertyBinding, long defaultPosition, short defaultOffset, short defaultLength)
        {
            // Lazily yields one message per failing verifier. Property verifiers are told which
            // property they check before they run. Each enumeration runs the verifiers again.
            foreach (var deviceVerifier in propertyBinding.Verifiers)
            {
                var propVerifier = deviceVerifier as IPropertyVerifier;
                if (propVerifier != null)
                {
                    propVerifier.SetPropertyInfo(propertyBinding.PropertyInfo);
                }

                if (!deviceVerifier.Verifier(deviceBinding))
                {
                    // IPositionable verifiers supply their own position and offset; others get the
                    // defaults passed in.
                    yield return CreateMessage(deviceBinding, deviceVerifier, defaultPosition, defaultOffset, defaultLength);
                }
            }
        }

        private static Message CreateMessage(IDeviceBinding deviceBinding, IDeviceVerifier verifier, long defaultPosition, short defaultOffset, short defaultLength)
        {
            // Offset and position come from the verifier when it is IPositionable, so a
            // class-level verifier can still point at a parameter.
            var positionAndOffset = GetPositionOffset(verifier, defaultPosition, defaultOffset);
            var position = positionAndOffset.Item1;
            var offset = positionAndOffset.Item2;

            return CreateMessage(deviceBinding, verifier.FullMessage, verifier.Severity, verifier.IsDeniedSave, position, offset, defaultLength);
        }

        private static Message CreateMessage(IDeviceBinding deviceBinding, string text, Severity severity, bool isDeniedSave, long position, short offset, short length)
        {
            var metaObject = deviceBinding.MetaObject;
            // A binding without a meta object still produces a message, with project handle -1 and
            // an empty Guid.
            int projectHandle = metaObject?.ProjectHandle ?? -1;
            var objectId = metaObject == null ? Guid.Empty : metaObject.ObjectGuid;
            return new Message(projectHandle, objectId, text, severity, isDeniedSave, position, offset, length);
        }

        private static void AddPointToVerify(IDeviceBinding deviceBinding)
        {
            var deviceBindType = deviceBinding.GetType();
            var deviceBindingIndexed = deviceBinding as IDeviceIndexed;
            // PointAttribute may be inherited; types without it record nothing.
            var pointAttr = deviceBindType.GetCustomAttributes(typeof(PointAttribute), true).FirstOrDefault() as PointAttribute;
            if (pointAttr != null)
            {
                string variableName = null;
                int size = 0;
                int? index = null;

                // The variable name comes from the property whose PositionId matches the point's
                // position and name offset. It stays null when no such property exists.
                var nameProp = GetPropertyInfo(deviceBindType, pointAttr.PositionId, pointAttr.VariableNameOffset);
                if (nameProp != null)
                {
                    variableName = nameProp.GetValue(deviceBinding, null) as string;
                }

                // With a SizeOffset, the size is read from the matching property and unboxed as
                // int, so that property must be declared int; null gives 0. Without one, a
                // MappingVariable attached to the binding's meta object and given the variable
                // name supplies the size.
                if (pointAttr.SizeOffset != null)
                {
                    var sizeProp = GetPropertyInfo(deviceBindType, pointAttr.PositionId, pointAttr.SizeOffset);
                    if (sizeProp != null)
                    {
                        var sizeObj = sizeProp.GetValue(deviceBinding, null);
                        size = sizeObj != null ? (int)sizeObj : 0;
                    }
                }
                else
                {
                    var mVar = new MappingVariable(false, false, false, false, false, false, true, false);

                    mVar.SetMetaObject(deviceBinding.MetaObject);
                    mVar.VariableName = variableName;
                    size = mVar.Size;
                }

                // Indexed bindings also record their index with the point.
                if (deviceBindingIndexed != null)
                {
                    index = deviceBindingIndexed.Index;
                }

                var point = new CodeBase.Verifiers.Point(deviceBindType, variableName, size, index);
                // Points are stored under the object's Guid; SaveDevices and CleanParametersList
                // clear them per type.
                PointsVerifier.AddPoint(deviceBinding.MetaObject.ObjectGuid, point);
            }
        }

        private static IDeviceDescription GetDeviceDescription(IDeviceMatch deviceMatch)
        {
            // DeviceHelper chooses the newest description among those the match accepts; null when
            // none does.
            return DeviceHelper.GetNewestDeviceDescription(deviceIdentification => deviceMatch.IsMatch(deviceIdentification));
        }

        private static void StoreIoMappingData(IConnector connector, IDataElement4 dataElement, IIOMappingData ioMappingData)
        {
            // Removing index 0 count times empties the mapping collection. At most one mapping is
            // then added for a non-blank variable, so an empty or whitespace variable leaves the
            // element unmapped.
            var count = dataElement.IoMapping.VariableMappings.Count;
            for (int j = 0; j < count; j++)
            {
                dataElement.IoMapping.VariableMappings.RemoveAt(0);
            }

            if (!string.IsNullOrWhiteSpace(ioMappingData.Variable))
            {
                dataElement.IoMapping.VariableMappings.AddMapping(ioMappingData.Variable, ioMappingData.IsCreateVariable);
            }

            // The address is written only when the element does not work out its IEC address
            // automatically.
            if (!dataElement.IoMapping.AutomaticIecAddress)
            {
                dataElement.IoMapping.IecAddress = ioMappingData.Address;
            }

            // A null description leaves the existing one. Any other value, empty included,
            // replaces it with a new string reference from the host parameter set's string table.
            if (ioMappingData.Description != null)
            {
                var stringTable = ((IParameterSet2)connector.HostParameterSet).StringTable;
                dataElement.SetDescription(stringTable.CreateStringRef(string.Empty, string.Empty, ioMappingData.Description));
            }
        }

        private static void LoadIOMappingValues(string indexOffset, IDataElement7 dataElement, IDeviceBinding deviceBinding)
        {
            // The binding type must implement IIOMappingData; otherwise the cast gives null and
            // the next line throws NullReferenceException.
            var ioMappingData = deviceBinding as IIOMappingData;
            ioMappingData.IndexOffset = indexOffset;
            // Only the first variable mapping is read. With none, Variable becomes empty and
            // IsCreateVariable keeps its previous value.
            if (dataElement.IoMapping.VariableMappings.Count > 0)
            {
                ioMappingData.Variable = dataElement.IoMapping.VariableMappings[0].Variable;
                ioMappingData.IsCreateVariable = dataElement.IoMapping.VariableMappings[0].CreateVariable;
            }
            else
            {
                ioMappingData.Variable = string.Empty;
            }

            // Channel holds the element's visible name; RestoreIoMappingValuesToDeviceBinding
            // later compares against it before writing.
            ioMappingData.Channel = dataElement.VisibleName;
            ioMappingData.Address = dataElement.IoMapping.IecAddress;
            // Elements without a base type get an empty Type.
            if (dataElement.HasBaseType)
            {
                ioMappingData.Type = dataElement.BaseType;
            }
            else
            {
                ioMappingData.Type = string.Empty;
            }

            ioMappingData.Unit = dataElement.Unit;
            ioMappingData.Description = dataElement.Description;
        }

        private static Tuple<long, short> GetPositionOffset(IDeviceVerifier verifier, long defaultPosition, short defaultOffset)
        {
            // An IPositionable verifier replaces both defaults.
            if (verifier is IPositionable positionable)
            {
                return new Tuple<long, short>(positionable.Position, positionable.PositionOffset);
            }

            return new Tuple<long, short>(defaultPosition, defaultOffset);
        }

        private static Tuple<long, short> GetPositionOffset(IDeviceBinding deviceBinding, PropertyBinding propertyBinding)
        {
            // For example, an indexed binding at index 3 whose PositionId has position 100 and
            // offset 2 gives (103, 2). A non-indexed binding counts as index 0, and a property
            // without PositionId gives position -1 plus the index, with offset 0.
            var deviceBindingIndexed = deviceBinding as IDeviceIndexed;
            var index = deviceBindingIndexed != null ? deviceBindingIndexed.Index : 0;
            var positionId = propertyBinding.PositionId;
            long pos = (positionId != null ? positionId.Position : -1) + index;
            short offset = positionId != null && positionId.Offset != null ? positionId.Offset.Value : (short)0;
            return new Tuple<long, short>(pos, offset);
        }

        private static bool VerifyProperty(IDeviceBinding deviceBinding, PropertyBinding propertyBinding, bool isInsertMessage = true)
        {
            var positionAndOffset = GetPositionOffset(deviceBinding, propertyBinding);
            var position = positionAndOffset.Item1;
            var offset = positionAndOffset.Item2;

            // Length is passed as 0; the messages are built lazily.
            var messages = VerifyProperty(deviceBinding, propertyBinding, position, offset, 0);

            // When inserting, every message is enumerated and stored, so all failing verifiers
            // run. Otherwise Any stops at the first failure and nothing is stored.
            if (isInsertMessage)
            {
                bool any = false;
                foreach (var message in messages)
                {
                    any = true;
                    CompilationMessageStore.AddMessage(message);
                }

                return any;
            }

            return messages.Any();
        }

        private void AddDeviceBindType(Type deviceBindType)
        {
            // Any type that does not implement IDeviceBinding is rejected before its attributes
            // are read.
            if (!typeof(IDeviceBinding).IsAssignableFrom(deviceBindType))
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.InvariantCulture, "The type {0} is not a IDeviceBinding type.", deviceBindType.FullName));
            }

            // Attributes are read with inheritance, so a base class's attributes count for a
            // derived type.
            var deviceBindAtrs = deviceBindType.GetCustomAttributes(true).OfType<DeviceBindAttribute>().ToArray();
            var connectorBindAtrs = deviceBindType.GetCustomAttributes(true).OfType<ConnectorBindAttribute>().ToArray();
            var deviceMatchAtrs = deviceBindType.GetCustomAttributes(true).OfType<DeviceMatchAttribute>().ToArray();

            // A DeviceMatch attribute supplies the matcher itself and rules out DeviceBind and
            // ConnectorBind. Without it, exactly one DeviceBind and at least one ConnectorBind are
            // required.
            if (deviceMatchAtrs.Any())
            {
                if (deviceBindAtrs.Any() || connectorBindAtrs.Any())
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.InvariantCulture, "The type {0} cannot contain both DeviceBind/ConnectorBind attributes and DeviceMatch attribute.", deviceBindType.FullName));
                }

                // Only the first DeviceMatch attribute is used. The indexer overwrites any earlier
                // registration of the same type.
                _deviceMatches[deviceBindType] = deviceMatchAtrs.First().DeviceMatch;
            }
            else
            {
                if (!deviceBindAtrs.Any())
                {
                    throw new ArgumentException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "The type {0} does not contain a DeviceBind attribute.",
                            deviceBindType.FullName));
                }

                if (!connectorBindAtrs.Any())
                {
                    throw new ArgumentException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "The type {0} does not contain a ConnectorBind attribute.",
                            deviceBindType.FullName));
                }

                if (deviceBindAtrs.Length != 1)
                {
                    throw new ArgumentException("Only one device binding attribute is allow for device bind class.");
                }

                // Only the first ConnectorBind attribute is used when several are present.
                _deviceMatches[deviceBindType] = new DeviceMatchWrapper(deviceBindAtrs.First(), connectorBindAtrs.First());
            }

            // The order matters. The match must exist before validation and descriptions read it.
            // The list header must be known before SetPropertyBind creates indexed bindings from
            // it. Property bindings must exist before validation, verifiers and descriptions, and
            // descriptions must exist before SetDefaultVerifier looks them up. When
            // ValidDeviceBinding throws, the type is already in the type list and the earlier
            // caches are filled.
            _deviceTypeList.Add(deviceBindType);
            SetIoMappingBind(deviceBindType);
            SetParameterListHeader(deviceBindType);
            SetPropertyBind(deviceBindType);
            SetEverthingOrNothing(deviceBindType);
            ValidDeviceBinding(deviceBindType);
            SetDeviceVerifier(deviceBindType);
            SetPropertyDescriptions(deviceBindType);
            SetDefaultVerifier(deviceBindType);
        }

        private void SetDeviceVerifier(Type deviceBindType)
        {
            // Class-level attributes implementing IDeviceVerifier, inherited ones included, are
            // added in the order reflection returns them.
            foreach (IDeviceVerifier verifierAttribute in deviceBindType.GetCustomAttributes(typeof(IDeviceVerifier), true))
            {
                if (!_deviceVerifierAttributes.ContainsKey(deviceBindType))
                {
                    _deviceVerifierAttributes[deviceBindType] = new DeviceVerifierAttributeList();
                }

                _deviceVerifierAttributes[deviceBindType].Add(verifierAttribute);
            }
        }

        private void SetIoMappingBind(Type deviceBindType)
        {
            // Only the first attribute counts.
            var atts = deviceBindType.GetCustomAttributes(typeof(IOMappingBindAttribute), true);
            if (atts.Length != 0)
            {
                _ioMappingBindAttributes[deviceBindType] = atts[0] as IOMappingBindAttribute;
            }
        }

        private void SetParameterListHeader(Type deviceBindType)
        {
            var atts = deviceBindType.GetCustomAttributes(typeof(ParametersListHeaderAttribute), true);
            if (atts.Length != 0)
            {
                _parameterListHeaderAttributes[deviceBindType] = (ParametersListHeaderAttribute)atts[0];
            }
        }

        private void SetEverthingOrNothing(Type deviceBindType)
        {
            // Only the presence of the attribute matters; it has no settings read here.
            var atts = deviceBindType.GetCustomAttributes(typeof(EverythingOrNothingAttribute), true);
            if (atts.Length != 0)
            {
                _everythingOrNothingTypes.Add(deviceBindType);
            }
        }

        private void SetPropertyBind(Type deviceBindType)
        {
            // Only instance properties, public or not, are scanned; static properties never become
            // bindings.
            var propInfos = deviceBindType.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

            foreach (var propInfo in propInfos)
            {
                var parameterBindObjects = propInfo.GetCustomAttributes(typeof(ParameterBindAttribute), true);
                var valAccProvObjects = propInfo.GetCustomAttributes(typeof(IValueAccessProvider), true);
                var posIdObjects = propInfo.GetCustomAttributes(typeof(PositionIdAttribute), true);
                var verifierObjects = propInfo.GetCustomAttributes(typeof(IDeviceVerifier), true);
                var ignorePropertyAttr = propInfo.GetCustomAttributes(typeof(IIgnoreProperty), true);

                var hasParameterBind = parameterBindObjects.Length != 0;
                var hasValueAccessProvider = valAccProvObjects.Length != 0;
                var hasPositionId = posIdObjects.Length != 0;
                var hasVerifier = verifierObjects.Length != 0;
                var hasIgnoreProperty = ignorePropertyAttr.Length != 0;

                // Only the first attribute of each single-valued kind is used, while all verifier
                // attributes are kept.
                var parameterBind = hasParameterBind ? parameterBindObjects[0] as ParameterBindAttribute : null;
                var valueAccessProvider = hasValueAccessProvider ? valAccProvObjects[0] as IValueAccessProvider : null;
                var positionId = hasPositionId ? posIdObjects[0] as PositionIdAttribute : null;
                var verifiers = verifierObjects.Select(verifier => verifier as IDeviceVerifier).ToList();
                var ignoreProperty = hasIgnoreProperty ? (IIgnoreProperty)ignorePropertyAttr[0] : null;

                // A property takes part when it carries a parameter bind, a value access provider,
                // a PositionId or a verifier attribute, unless an IIgnoreProperty attribute marks
                // it ignored.
                if (!(hasIgnoreProperty && ignoreProperty.IsIgnoreProperty) && (hasParameterBind || hasValueAccessProvider || hasPositionId || hasVerifier))
                {
                    if (!_propertyBindingList.ContainsKey(deviceBindType))
                    {
                        _propertyBindingList[deviceBindType] = new PropertyBindingList();
                    }

                    // A bound property without its own provider attribute takes the registered
                    // provider for its exact type, or the Enum provider for any enum. Other types,
                    // such as a nullable int, throw. A provider attribute on the property always
                    // wins.
                    if (hasParameterBind && !hasValueAccessProvider)
                    {
                        if (!_valueAccessProviderAttributes.ContainsKey(propInfo.PropertyType) && !propInfo.PropertyType.IsEnum)
                        {
                            throw new ArgumentException(
                                string.Format(
                                    CultureInfo.InvariantCulture,
                                    "There is not an access provider for the type {0}. Use AddValueAccessProvider method to add new access providers.",
                                    propInfo.PropertyType.Name));
                        }

                        valueAccessProvider = propInfo.PropertyType.IsEnum ? _valueAccessProviderAttributes[typeof(Enum)] : _valueAccessProviderAttributes[propInfo.PropertyType];
                    }

                    // ParameterBind stays null for properties that carry only position or verifier
                    // attributes.
                    _propertyBindingList[deviceBindType].Add(
                        new PropertyBinding
                        {
                            PropertyInfo = propInfo,
                            ParameterBind = GetParameterBinding(deviceBindType, parameterBind),
                            ValueAccessProvider = valueAccessProvider,
                            PositionId = positionId,
                            Verifiers = verifiers
                        });
                }
            }
        }

        private ParameterBinding.ParameterBindAbstract GetParameterBinding(Type deviceBindType, ParameterBindAttribute parameterBind)
        {
            // Properties without a ParameterBind attribute get no parameter binding.
            if (parameterBind == null)
            {
                return null;
            }

            // The connector is resolved through a delegate when the binding is used, so one
            // binding serves any meta object the type matches.
            return CreateParameterBinding(deviceBindType, metaObject => GetDeviceConnector(deviceBindType, metaObject), parameterBind.Id, parameterBind.SubElementName, parameterBind.GroupId, parameterBind.IgnoreDefaultVerifier, parameterBind.IgnoreWhenNonExistent);
        }

        /// <summary>
        /// Describes each bound property by its parameter in the newest device description that
        /// the type matches: the bound parameter, or the one its PropertyDescription attribute
        /// names (the list's default parameter when it names no id).
        /// </summary>
        private void SetPropertyDescriptions(Type deviceBindType)
        {
            // Runs once at registration, using the description available then.
            var deviceDescription = GetDeviceDescription(_deviceMatches[deviceBindType]);
            if (deviceDescription == null || !_propertyBindingList.ContainsKey(deviceBindType))
            {
                return;
            }

            // The connector comes from the description's connectors, not from a project object.
            var connector = _deviceMatches[deviceBindType].FindConnector(deviceDescription.Connectors);
            if (connector == null)
            {
                return;
            }

            var descriptions = new PropertyDescriptionList();
            foreach (var propertyBinding in _propertyBindingList[deviceBindType])
            {
                // A property already bound to a parameter is described by that binding; its
                // attribute, if any, is still passed to the description.
                var attribute = propertyBinding.PropertyInfo.GetCustomAttributes(typeof(PropertyDescriptionAttribute), true).OfType<PropertyDescriptionAttribute>().FirstOrDefault();
                var describedBinding = propertyBinding;
                if (attribute != null && propertyBinding.ParameterBind == null)
                {
                    // The property is described by a parameter it is not bound to.
                    describedBinding = new PropertyBinding
                    {
                        PropertyInfo = propertyBinding.PropertyInfo,
                        ParameterBind = CreateParameterBinding(
                            deviceBindType,
                            metaObject => GetDeviceConnector(deviceBindType, metaObject),
                            attribute.HasParameterId ? attribute.ParameterId : null,
                            attribute.ParameterSubElementName,
                            attribute.HasGroupId ? attribute.GroupId : null,
                            false,
                            false),
                        ValueAccessProvider = propertyBinding.ValueAccessProvider,
                        PositionId = propertyBinding.PositionId,
                        Verifiers = propertyBinding.Verifiers
                    };
                }

                // Properties with neither a bound parameter nor a description attribute are not
                // described.
                if (describedBinding.ParameterBind == null)
                {
                    continue;
                }

                var dataElement = describedBinding.ParameterBind.GetDataElement(connector);
                // A description is kept when the element exists in the device description, or when
                // missing elements are ignored, in which case the element is null. It is stored
                // under the property's own name with the binding that describes it.
                if (dataElement != null || describedBinding.ParameterBind.IgnoreWhenNonExistent)
                {
                    descriptions.Add(new PropertyDescription(propertyBinding.PropertyInfo.Name, dataElement, describedBinding, attribute));
                }
            }

            _propertyDescriptionList[deviceBindType] = descriptions;
        }

        private ParameterBinding.ParameterBindAbstract CreateParameterBinding(Type deviceBindType, Func<IMetaObject, IConnector> findConnector, long? parameterId, string subElementPath, int? groupId, bool ignoreDefaultVerifier, bool ignoreWhenNonExistent)
        {
            // A parameter id gives a fixed single-parameter binding. Without one, the binding is
            // indexed from the type's list header id, which needs a ParametersListHeader
            // attribute; the indexer throws KeyNotFoundException otherwise.
            if (parameterId != null)
            {
                return new ParameterBinding.ParameterBind(findConnector, parameterId.Value, subElementPath, groupId, ignoreDefaultVerifier, ignoreWhenNonExistent);
            }
            else
            {
                var header = _parameterListHeaderAttributes[deviceBindType];
                return new ParameterBinding.ParameterIndexedBind(findConnector, header.HeaderId, subElementPath, groupId, ignoreDefaultVerifier, ignoreWhenNonExistent);
            }
        }

        private IEnumerable<long> GetParametersIdsRange(Type deviceBindingType, IMetaObject metaObject, ParameterBinding.ParameterBindAbstract parameterBind)
        {
            long id = 0L;
            int count = 0;
            // A fixed binding yields its one id. An indexed binding yields FirstParameterId
            // through FirstParameterId + Count - 1 from the object's header; for example 2000 and
            // 3 give 2000, 2001 and 2002. Any other binding, null included, yields nothing, since
            // count stays 0.
            if (parameterBind is ParameterBinding.ParameterBind)
            {
                var parameterBindValue = parameterBind as ParameterBinding.ParameterBind;
                id = parameterBindValue.Id;
                count = 1;
            }
            else if (parameterBind is ParameterBinding.ParameterIndexedBind)
            {
                var parametersListHeader = GetParametersListHeader(deviceBindingType, metaObject);
                // Everything-or-nothing types without a header on the object yield nothing.
                if (parametersListHeader == null && _everythingOrNothingTypes.Contains(deviceBindingType))
                {
                    yield break;
                }

                id = parametersListHeader.FirstParameterId;
                count = parametersListHeader.Count;
            }

            for (int i = 0; i < count; i++)
            {
                yield return id + i;
            }
        }

        private IEnumerable<IDeviceBinding> LoadValuesToDevicesBindings(Type deviceBindType, IMetaObject metaObject)
        {
            // A non-indexed type yields at most one binding. An indexed type yields one per header
            // entry, with Index running from 0 to Count - 1.
            var isDeviceIndexed = typeof(IDeviceIndexed).IsAssignableFrom(deviceBindType);
            long parametersCount = 1;
            if (isDeviceIndexed)
            {
                var parametersListHeader = GetParametersListHeader(deviceBindType, metaObject);

                // Everything-or-nothing types without a header on the object yield nothing.
                if (parametersListHeader == null && _everythingOrNothingTypes.Contains(deviceBindType))
                {
                    yield break;
                }

                parametersCount = parametersListHeader.Count;
            }

            for (int i = 0; i < parametersCount; i++)
            {
                // Instances are created by full name from the type's own assembly, which needs a
                // public parameterless constructor. Each is attached to the object and, if
                // indexed, given its index before loading, so its parameter references point at
                // the right entry.
                var deviceBinding = deviceBindType.Assembly.CreateInstance(deviceBindType.FullName) as IDeviceBinding;
                deviceBinding.SetDeviceBinding(metaObject);
                if (deviceBinding is IDeviceIndexed)
                {
                    (deviceBinding as IDeviceIndexed).Index = i;
                }

                // Only bindings whose values load are returned.
                if (LoadValues(deviceBinding))
                {
                    yield return deviceBinding;
                }
            }
        }

        private bool LoadValues(IDeviceBinding deviceBinding)
        {
            // Returns true once values were read. It returns false when the binding has no meta
            // object or connector, or its type has no property bindings. It also returns false
            // when the type uses an explicit connector but the binding was loaded from the device
            // itself, or when an everything-or-nothing type misses a parameter.
            if (deviceBinding != null && deviceBinding.MetaObject != null)
            {
                var deviceBindingType = deviceBinding.GetType();
                // A fresh editor wrapper over the binding's meta object serves the reads; nothing
                // is saved here.
                var deviceEditor = new DeviceEditorWrapper(deviceBinding.MetaObject);
                var connector = GetDeviceConnector(deviceBindingType, deviceBinding.MetaObject);
                if (connector != null && _propertyBindingList.ContainsKey(deviceBindingType))
                {
                    if (connector.IsExplicit && !(deviceBinding.MetaObject.Object is IExplicitConnector))
                    {
                        return false;
                    }

                    var propReload = deviceBinding as IPropertyReload;
                    // When the adapter flag says so, reloading is suspended for the reads and
                    // resumed afterwards.
                    if (!_isReloadProperties && propReload != null)
                    {
                        propReload.SuspendReload();
                    }

                    foreach (var propertyBinding in _propertyBindingList[deviceBindingType])
                    {
                        if (propertyBinding.ValueAccessProvider != null)
                        {
                            var parameterReference = propertyBinding.ParameterBind.GetParameterReference(deviceBinding);
                            // A missing parameter is skipped if ignored, rejects the whole binding
                            // for everything-or-nothing types, and otherwise falls through to the
                            // provider.
                            if (!connector.HostParameterSet.Contains(parameterReference.ParameterId))
                            {
                                if (propertyBinding.ParameterBind.IgnoreWhenNonExistent)
                                {
                                    continue;
                                }
                                else if (_everythingOrNothingTypes.Contains(deviceBindingType))
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                var parameter = connector.HostParameterSet.GetParameter(parameterReference.ParameterId);
                                // A sub-element path that does not resolve on a parameter with
                                // sub-elements is skipped only when missing elements are ignored.
                                if (!string.IsNullOrEmpty(propertyBinding.ParameterBind.SubElementPath) && parameter.HasSubElements && propertyBinding.ParameterBind.GetDataElement(connector) == null)
                                {
                                    if (propertyBinding.ParameterBind.IgnoreWhenNonExistent)
                                    {
                                        continue;
                                    }
                                }
                            }

                            // A provider that implements IValueAccessProviderEx is handed the
                            // property's current value through SetObjectValue instead of supplying
                            // one. Values from other providers are assigned to the property.
                            if (propertyBinding.ValueAccessProvider is IValueAccessProviderEx)
                            {
                                var myProvider = propertyBinding.ValueAccessProvider as IValueAccessProviderEx;
                                var propertyValue = propertyBinding.PropertyInfo.GetValue(deviceBinding, null);
                                myProvider.SetObjectValue(deviceEditor, parameterReference, propertyValue);
                            }
                            else
                            {
                                var value = propertyBinding.ValueAccessProvider.GetValue(deviceEditor, parameterReference);
                                propertyBinding.PropertyInfo.SetValue(deviceBinding, value, null);
                            }
                        }
                    }

                    if (!_isReloadProperties && propReload != null)
                    {
                        propReload.ResumeReload();
                    }

                    return true;
                }
            }

            return false;
        }

        private void ValidDeviceBinding(Type deviceBindType)
        {
            // A registration-time check: every bound property must resolve to a data element in
            // the newest matching description, unless it ignores missing elements. Otherwise an
            // ArgumentException names the device id, the module id when the identification is a
            // module, and the property. Nothing is checked without a description or property
            // bindings.
            var deviceMatch = _deviceMatches[deviceBindType];
            var deviceDescription = GetDeviceDescription(deviceMatch);
            if (deviceDescription != null && _propertyBindingList.ContainsKey(deviceBindType))
            {
                foreach (var property in _propertyBindingList[deviceBindType])
                {
                    if (property.ParameterBind != null)
                    {
                        var connector = deviceMatch.FindConnector(deviceDescription.Connectors);
                        if (property.ParameterBind.GetDataElement(connector) == null && !property.ParameterBind.IgnoreWhenNonExistent)
                        {
                            var deviceIdentification = deviceDescription.DeviceIdentification;
                            var mi = deviceIdentification as IModuleIdentification;
                            var existsModuleId = mi != null;
                            string moduleId = mi != null ? mi.ModuleId : string.Empty;

                            // The message without a module leaves out the {1} placeholder, so the
                            // empty module id is not shown.
                            string errorMessage = existsModuleId
                                ? "The parameter doesn't exist: DeviceId={0} ModuleId={1} Property={2}."
                                : "The parameter doesn't exist: DeviceId={0} Property={2}.";

                            throw new ArgumentException(
                                string.Format(
                                    CultureInfo.InvariantCulture,
                                    errorMessage,
                                    deviceIdentification.Id,
                                    moduleId,
                                    property.PropertyInfo.Name));
                        }
                    }
                }
            }
        }

        private void SetDefaultVerifier(Type deviceBindType)
        {
            // Adds a range verifier to each described property whose parameter is a range type,
            // unless its binding opts out, provided its property type code is listed. Enum types
            // report their underlying type's code, so integer-backed enums qualify.
            if (_propertyBindingList.ContainsKey(deviceBindType))
            {
                foreach (var propertyBinding in _propertyBindingList[deviceBindType])
                {
                    var propertyDescription = GetPropertyDescription(deviceBindType, propertyBinding.PropertyInfo.Name);
                    if (propertyDescription != null && propertyDescription.IsRangeType && !propertyDescription.PropertyBinding.ParameterBind.IgnoreDefaultVerifier)
                    {
                        var valueType = Type.GetTypeCode(propertyDescription.PropInfo.PropertyType);
                        if (_typeCodesAcceptedNumericValue.Contains(valueType))
                        {
                            // Base types with integer number style get the integer range verifier;
                            // all others get the floating one. Inserting at position 0 makes the
                            // default verifier run before the attribute verifiers.
                            if (TypeHelper.VerifyNumberStyle(propertyDescription.BaseType) == NumberStyles.Integer)
                            {
                                var defaultVerifier = new CodeBase.DeviceBinding.DefaultDeviceVerifiers.DefaultRangeTypeVerifierAttribute(propertyDescription);
                                propertyBinding.Verifiers.Insert(0, defaultVerifier);
                            }
                            else
                            {
                                var defaultVerifier = new CodeBase.DeviceBinding.DefaultDeviceVerifiers.FloatingRangeTypeVerifierAttribute(propertyDescription);
                                propertyBinding.Verifiers.Insert(0, defaultVerifier);
                            }
                        }
                    }
                }
            }
        }

        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        private IEnumerable<IDeviceBinding> LoadIoMappingValuesToDeviceBindings(Type deviceBindingType, IMetaObject metaObject, IConnector connector)
        {
            var ioMappingBind = _ioMappingBindAttributes[deviceBindingType];
            foreach (var parameter in connector.HostParameterSet.Cast<IParameter12>())
            {
                // The range is inclusive: FirstId 1000 and SearchRange 10 cover ids 1000 to 1010,
                // and parameter 1003 gets IndexOffset "3".
                if (parameter.Id >= ioMappingBind.FirstId && parameter.Id <= ioMappingBind.FirstId + ioMappingBind.SearchRange)
                {
                    var indexOffset = (parameter.Id - ioMappingBind.FirstId).ToString();
                    // Only parameters with a non-empty IEC address yield a binding. Its IO mapping
                    // fields are filled first, and LoadValues must then succeed before the binding
                    // and its mapped sub-elements are yielded.
                    if (parameter.IoMapping != null && !string.IsNullOrEmpty(parameter.IoMapping.IecAddress))
                    {
                        var deviceBinding = deviceBindingType.Assembly.CreateInstance(deviceBindingType.FullName) as IDeviceBinding;
                        deviceBinding.SetDeviceBinding(metaObject);

                        LoadIOMappingValues(indexOffset, parameter as IDataElement7, deviceBinding);
                        if (LoadValues(deviceBinding))
                        {
                            yield return deviceBinding;
                            foreach (var deviceBinding2 in LoadSubelementsIoMappingValuesToDeviceBindings(deviceBindingType, metaObject, parameter.SubElements, indexOffset))
                            {
                                yield return deviceBinding2;
                            }
                        }
                    }
                }
            }
        }

        private IEnumerable<IDeviceBinding> LoadSubelementsIoMappingValuesToDeviceBindings(Type deviceBindingType, IMetaObject metaObject, IDataElementCollection subElements, string indexOffset)
        {
            for (int i = 0; i < subElements.Count; i++)
            {
                var dataElement = subElements[i] as IDataElement7;
                string subindexOffset = string.Empty;

                // A sub-element with an IO mapping yields a binding whose IndexOffset extends the
                // parent's with the type's delimiter and the element index; with a delimiter of
                // "." the third child of "3" becomes "3.2". These bindings get only IO mapping
                // values, since LoadValues is not called for them.
                if (dataElement.IoMapping != null)
                {
                    // With DontLoadBitSubelementMapping on the type, BOOL elements are skipped,
                    // and the continue also skips their children.
                    if (deviceBindingType.GetCustomAttributes(typeof(DontLoadBitSubelementMappingAttribute), true).Length != 0)
                    {
                        if (dataElement.BaseType.Equals("BOOL", StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                    }

                    var deviceBinding = deviceBindingType.Assembly.CreateInstance(deviceBindingType.FullName) as IDeviceBinding;
                    deviceBinding.SetDeviceBinding(metaObject);

                    var ioMappingData = deviceBinding as IIOMappingData;
                    subindexOffset = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", indexOffset, ioMappingData.IndexOffsetDelimiter, i);

                    LoadIOMappingValues(subindexOffset, dataElement, deviceBinding);
                    yield return deviceBinding;
                }
                else
                {
                    // A separate instance supplies the delimiter for elements that have no
                    // mapping.
                    var delimiterSource = deviceBindingType.Assembly.CreateInstance(deviceBindingType.FullName) as IIOMappingData;
                    subindexOffset = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", indexOffset, delimiterSource.IndexOffsetDelimiter, i);
                }

                // The recursion goes into deeper levels even when this element has no mapping. In
                // that case it still passes this element's offset as the prefix.
                foreach (var deviceBinding in LoadSubelementsIoMappingValuesToDeviceBindings(deviceBindingType, metaObject, subElements[i].SubElements, subindexOffset))
                {
                    yield return deviceBinding;
                }
            }
        }

        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        private void RestoreIoMappingValuesToDeviceBinding(IDeviceBinding deviceBinding, IConnector connector)
        {
            // The type must have an IO mapping attribute; the indexer throws KeyNotFoundException
            // otherwise.
            var ioMappingBind = _ioMappingBindAttributes[deviceBinding.GetType()];
            var indexOffsetValues = deviceBinding as IIOMappingData;
            if (indexOffsetValues == null || connector == null || ioMappingBind == null)
            {
                return;
            }

            // Each run of digits in IndexOffset is one step, whatever the delimiter: "3.0.2" gives
            // 3, 0 and 2.
            var numbersInIndexOffset = Regex.Matches(indexOffsetValues.IndexOffset, @"\d+");
            if (numbersInIndexOffset.Count > 0)
            {
                // The first number selects parameter FirstId + n, but only when n lies between 0
                // and SearchRange.
                int indexOffset = int.Parse(numbersInIndexOffset[0].Value, CultureInfo.InvariantCulture);
                if ((indexOffset >= 0) && (indexOffset <= ioMappingBind.SearchRange))
                {
                    var parameter = connector.HostParameterSet.GetParameter(ioMappingBind.FirstId + indexOffset);
                    if (parameter != null)
                    {
                        IDataElement4 dataElement = null;
                        // Each later number selects that sub-element of the current element. An
                        // index at or beyond the sub-element count leaves the current element in
                        // place.
                        foreach (var id in numbersInIndexOffset)
                        {
                            if (dataElement == null)
                            {
                                dataElement = parameter as IDataElement4;
                            }
                            else
                            {
                                var value = int.Parse(id.ToString(), CultureInfo.InvariantCulture);
                                if (dataElement != null && dataElement.SubElements.Count > value)
                                {
                                    dataElement = dataElement.SubElements[value] as IDataElement4;
                                }
                            }
                        }

                        // The mapping is written only when the element reached has a visible name
                        // equal to the binding's Channel, compared ordinally and case-sensitively.
                        // A binding whose offset now reaches a differently named element writes
                        // nothing.
                        if (dataElement != null && dataElement.VisibleName.Equals(indexOffsetValues.Channel))
                        {
                            StoreIoMappingData(connector, dataElement, indexOffsetValues);
                        }
                    }
                }
            }
        }
        #endregion

        #region Internal types
        /// <summary>
        /// Adapts a DeviceBind and ConnectorBind attribute pair into a match. Identification tests
        /// go to the DeviceBind attribute; connector lookup and connector checks go to the
        /// ConnectorBind attribute.
        /// </summary>
        private class DeviceMatchWrapper : IDeviceMatch2
        {
            private DeviceBindAttribute _deviceBind;

            private ConnectorBindAttribute _connectorBind;

            public DeviceMatchWrapper(DeviceBindAttribute deviceBind, ConnectorBindAttribute connectorBind)
            {
                _deviceBind = deviceBind;
                _connectorBind = connectorBind;
            }

            public bool IsMatch(IDeviceIdentification deviceIdentification)
            {
                return _deviceBind.IsValidDevice(deviceIdentification);
            }

            public IConnector FindConnector(IConnectorCollection connectorCollection)
            {
                return _connectorBind.FindConnector(connectorCollection);
            }

            public bool IsValidConnector(IConnector connector)
            {
                return _connectorBind.IsValidConnector(connector);
            }
        }

        internal class IoMappingPropertyList : List<PropertyInfo>
        {
        }

        internal class PropertyBindingList : List<PropertyBinding>
        {
        }

        internal class DeviceVerifierAttributeList : List<IDeviceVerifier>
        {
        }

        internal class PropertyDescriptionList : List<PropertyDescription>
        {
            public PropertyDescription GetPropertyDescriptionByName(string propertyName)
            {
                // Throws InvalidOperationException when two descriptions share the name; returns
                // null when none has it.
                return this.SingleOrDefault(prop => prop.PropertyName == propertyName);
            }
        }

        /// <summary>
        /// One property's binding: its reflection info, the parameter binding (null without a
        /// ParameterBind attribute), the provider that reads and writes it, its position attribute,
        /// and its verifiers, to which SetDefaultVerifier may prepend a range verifier.
        /// </summary>
        internal class PropertyBinding
        {
            public PropertyInfo PropertyInfo { get; set; }

            public ParameterBinding.ParameterBindAbstract ParameterBind { get; set; }

            public IValueAccessProvider ValueAccessProvider { get; set; }

            public PositionIdAttribute PositionId { get; set; }

            public List<IDeviceVerifier> Verifiers { get; set; }
        }
        #endregion
    }
}
