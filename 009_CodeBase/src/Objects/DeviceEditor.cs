using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

using CodeBase.Objects;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace CodeBase.Objects
{
    /// <summary>
    /// Extension of the <see cref="GenericEditor"/> that makes easier to work on devices
    /// and its content in a generic (or reflective) way.
    /// Note that the <see cref="IConnector.ConnectorId"/> is the way that the child devices
    /// and connectors are connected together.
    /// </summary>
    public class DeviceEditor : GenericEditor
    {
        private IConnector _lastConnector;

        private IParameter _lastParameter;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceEditor"/> class.
        /// </summary>
        /// <param name="projectHandle">The handle of the project that contains the device.</param>
        /// <param name="objectGuid">The GUID of the device.</param>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "The parameter name is correct.")]
        public DeviceEditor(int projectHandle, Guid objectGuid)
            : this()
        {
            SetObject(projectHandle, objectGuid);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceEditor"/> class.
        /// </summary>
        /// <param name="metaObject">The object of the device.</param>
        public DeviceEditor(IMetaObject metaObject)
            : this()
        {
            SetObject(metaObject.ProjectHandle, metaObject.ObjectGuid);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceEditor"/> class.
        /// </summary>
        /// <param name="mos">The stub of the object of the device.</param>
        public DeviceEditor(IMetaObjectStub mos)
            : this()
        {
            SetObject(mos.ProjectHandle, mos.ObjectGuid);
        }

        private DeviceEditor()
        {
            // Any change of the loaded object invalidates the cached connector and parameter,
            // because they belong to the previous object instance.
            MetaObjectChanged += (s, e) => ClearLastInstances();
        }

        /// <summary>
        /// Gets or sets the value from a <see cref="IParameter"/> or one of its sub-elements
        /// from a <see cref="IConnector"/> which has the given parameters.
        /// </summary>
        /// <param name="connectorId">The identification of the connector.</param>
        /// <param name="paramId">The identification of the parameter.</param>
        /// <param name="subElementName">
        /// The name of the sub-element that must be get or set.
        /// If null the value of the parameter will be used.
        /// </param>
        /// <param name="isIgnoreNull">
        /// Defines if an <see langword="null"/> value must be ignored.
        /// If not <see langword="null"/> and the element cannot be got,
        /// a <see cref="ArgumentException"/> will be thrown.
        /// </param>
        /// <returns>The value in its string representation.</returns>
        /// <exception cref="ArgumentException">
        /// Thrown when there is a sub-element and the parameter has no sub-element.
        /// </exception>
        [SuppressMessage("Microsoft.Design", "CA1023:IndexersShouldNotBeMultidimensional", Justification = "The MasterTool code will be only C# compatible.")]
        public string this[int connectorId, long paramId, string subElementName = null, bool isIgnoreNull = false]
        {
            // Reading with isIgnoreNull false and a missing element throws an
            // ArgumentException from GetValue.
            get
            {
                var sci = new SelectConnectorById(connectorId);
                return GetValue(sci.Select, paramId, subElementName, isIgnoreNull);
            }

            // Setting loads the device for modification only when the new value differs from the
            // current one; the change is not stored until Save is called.
            set
            {
                var sci = new SelectConnectorById(connectorId);
                SetValue(value, sci.Select, paramId, subElementName, isIgnoreNull);
            }
        }

        /// <summary>
        /// Gets or sets the value from a <see cref="IParameter"/> or one of its sub-elements
        /// from a <see cref="IConnector"/> which has the given parameters.
        /// </summary>
        /// <param name="selectConnector">Expressions to select the right connector.</param>
        /// <param name="paramId">The identification of the parameter.</param>
        /// <param name="subElementName">
        /// The name of the sub-element that must be get or set.
        /// If null the value of the parameter will be used.
        /// </param>
        /// <param name="isIgnoreNull">
        /// Defines if an <see langword="null"/> value must be ignored.
        /// If not <see langword="null"/> and the element cannot be got,
        /// a <see cref="ArgumentException"/> will be thrown.
        /// </param>
        /// <returns>The value in its string representation.</returns>
        /// <exception cref="ArgumentException">
        /// Thrown when there is a sub-element and the parameter has no sub-element.
        /// </exception>
        [SuppressMessage("Microsoft.Design", "CA1023:IndexersShouldNotBeMultidimensional", Justification = "The MasterTool code will be only C# compatible.")]
        public string this[Func<IConnector, bool> selectConnector, long paramId, string subElementName = null, bool isIgnoreNull = false]
        {
            get
            {
                return GetValue(selectConnector, paramId, subElementName, isIgnoreNull);
            }

            set
            {
                SetValue(value, selectConnector, paramId, subElementName, isIgnoreNull);
            }
        }

        /// <summary>
        /// Gets the device in read-only mode.
        /// </summary>
        /// <returns>The device object.</returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "To keep the same interface from 3S original code.")]
        public IDeviceObject GetDeviceToRead()
        {
            return (IDeviceObject)GetObjectToRead().Object;
        }

        /// <summary>
        /// Gets the device and marks it to be modified.
        /// </summary>
        /// <returns>The device object.</returns>
        /// <remarks>Note that all <see cref="IConnector"/> and <see cref="IParameter"/> previously
        /// get will lost its connection with the final <see cref="IDeviceObject"/>.</remarks>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "To keep the same interface from 3S original code.")]
        public IDeviceObject GetDeviceToModify()
        {
            // Switching from a read copy to a modify copy replaces the object, so cached connector
            // and parameter from the read copy must not be reused.
            if (!IsToModify)
            {
                ClearLastInstances();
            }

            return (IDeviceObject)GetObjectToModify().Object;
        }

        /// <summary>
        /// Gets the device to read or modify.
        /// </summary>
        /// <param name="isToModify">Defines if the device must be marked to be modified.</param>
        /// <returns>The device object.</returns>
        /// <remarks>Note that all <see cref="IConnector"/> and <see cref="IParameter"/> previously
        /// get will lost its connection with the final <see cref="IDeviceObject"/>.</remarks>
        public IDeviceObject GetDevice(bool isToModify)
        {
            if (isToModify)
            {
                return GetDeviceToModify();
            }

            return GetDeviceToRead();
        }

        /// <summary>
        /// Gets the <see cref="IConnector"/>.
        /// </summary>
        /// <param name="connectorId">The identification of the connector.</param>
        /// <param name="isToModify">Defines if the device that contains the connector must be marked to be modified.</param>
        /// <returns>The <see cref="IConnector"/>.</returns>
        public IConnector GetConnector(int connectorId, bool isToModify = false)
        {
            var sci = new SelectConnectorById(connectorId);
            return GetConnector(sci.Select, isToModify);
        }

        /// <summary>
        /// Gets the <see cref="IConnector"/>.
        /// </summary>
        /// <param name="selectConnector">Expressions to select the right connectors.</param>
        /// <param name="isToModify">Defines if the device that the connector belongs must be marked to be modified.</param>
        /// <returns>The <see cref="IConnector"/>.</returns>
        public IConnector GetConnector(Func<IConnector, bool> selectConnector, bool isToModify = false)
        {
            // The cached connector is reused only if it still matches the selector and, when
            // modification is requested, the device is already in modify mode; otherwise a
            // read-only connector could be edited by mistake.
            if (_lastConnector == null
                || !selectConnector(_lastConnector)
                || (!IsToModify && isToModify))
            {
                ClearLastInstances();
                // Returns null when no connector matches; the null result is cached and causes a
                // new lookup on the next call.
                _lastConnector = GetDevice(isToModify).Connectors.Cast<IConnector>().FirstOrDefault(selectConnector);
                return _lastConnector;
            }

            return _lastConnector;
        }

        /// <summary>
        /// Gets the <see cref="IParameter"/>.
        /// </summary>
        /// <param name="connectorId">The identification of the connector.</param>
        /// <param name="paramId">The identification of the parameter.</param>
        /// <param name="isToModify">Defines if the device that contains the connector must be marked to be modified.</param>
        /// <returns>The <see cref="IParameter"/>.</returns>
        public IParameter GetParameter(int connectorId, long paramId, bool isToModify = false)
        {
            var sci = new SelectConnectorById(connectorId);
            return GetParameter(sci.Select, paramId, isToModify);
        }

        /// <summary>
        /// Gets the <see cref="IParameter"/>.
        /// </summary>
        /// <param name="selectConnector">Expressions to select the right connectors.</param>
        /// <param name="paramId">The identification of the parameter.</param>
        /// <param name="isToModify">Defines if the device that the connector belongs must be marked to be modified.</param>
        /// <returns>The <see cref="IParameter"/>.</returns>
        public IParameter GetParameter(Func<IConnector, bool> selectConnector, long paramId, bool isToModify = false)
        {
            var connector = GetConnector(selectConnector, isToModify);
            if (connector == null)
            {
                return null;
            }

            // The cached parameter is matched by id only, so it relies on the connector cache
            // having been cleared whenever the connector changed.
            if (_lastParameter == null
                || _lastParameter.Id != paramId)
            {
                // Contains is checked first so a missing parameter yields null instead of reaching
                // GetParameter.
                _lastParameter = connector.HostParameterSet.Contains(paramId) ? connector.HostParameterSet.GetParameter(paramId) : null;
            }

            return _lastParameter;
        }

        /// <summary>
        /// Gets the <see cref="IDataElement"/> or one of its sub-elements from a <see cref="IConnector"/>
        /// which has the given parameters.
        /// </summary>
        /// <param name="connectorId">The identification of the connector.</param>
        /// <param name="paramId">The identification of the parameter.</param>
        /// <param name="subElementName">
        /// The name of the sub-element that must be got.
        /// If null the <see cref="IParameter"/> will be used.
        /// </param>
        /// <param name="isToModify">Defines if the device that contains the connector must be marked to be modified.</param>
        /// <returns>The <see cref="IDataElement"/>.</returns>
        /// <exception cref="ArgumentException">
        /// Thrown when there is a sub-element and the parameter has no sub-element.
        /// </exception>
        public IDataElement GetDataElement(int connectorId, long paramId, string subElementName = null, bool isToModify = false)
        {
            var sci = new SelectConnectorById(connectorId);
            return GetDataElement(sci.Select, paramId, subElementName, isToModify);
        }

        /// <summary>
        /// Gets the <see cref="IDataElement"/> or one of its sub-elements from a <see cref="IConnector"/>
        /// which has the given parameters.
        /// </summary>
        /// <param name="selectConnector">Expressions to select the right connectors.</param>
        /// <param name="paramId">The identification of the parameter.</param>
        /// <param name="subElementName">
        /// The name of the sub-element that must be got.
        /// If null the <see cref="IParameter"/> will be used.
        /// </param>
        /// <param name="isToModify">Defines if the device that contains the connector must be marked to be modified.</param>
        /// <returns>The <see cref="IDataElement"/>.</returns>
        /// <exception cref="ArgumentException">
        /// Thrown when there is a sub-element and the parameter has no sub-element.
        /// </exception>
        public IDataElement GetDataElement(Func<IConnector, bool> selectConnector, long paramId, string subElementName = null, bool isToModify = false)
        {
            var param = GetParameter(selectConnector, paramId, isToModify);
            if (param == null)
            {
                return null;
            }

            // A whitespace-only sub-element name counts as none and returns the parameter itself.
            var hasSubName = !string.IsNullOrWhiteSpace(subElementName);
            if (hasSubName && !param.HasSubElements)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "The parameter '{0}' from device '{1}' has not sub-elements.", param.Id, GetDeviceToRead().MetaObject.Name));
            }

            if (hasSubName)
            {
                // The name is a path separated by '/', walked one level at a time; for example
                // "A/B" returns sub-element B of sub-element A. Any missing step returns null.
                var names = subElementName.Split('/');

                IDataElement dataElement = param;
                foreach (var name in names)
                {
                    if (dataElement.SubElements.Contains(name))
                    {
                        dataElement = dataElement[name];
                    }
                    else
                    {
                        return null;
                    }
                }

                return dataElement;
            }

            return param;
        }

        private void ClearLastInstances()
        {
            _lastConnector = null;
            _lastParameter = null;
        }

        private string GetValue(Func<IConnector, bool> selectConnector, long paramId, string subElementName = null, bool isIgnoreNull = false)
        {
            // Always reads without requesting modification, so a get never marks the device as
            // modified.
            var element = GetDataElement(selectConnector, paramId, subElementName);
            if (element == null && isIgnoreNull)
            {
                return null;
            }

            if (element == null)
            {
                throw new ArgumentException("The DataElement doesn't exist and 'isIgnoreNull' is not enabled.", "isIgnoreNull");
            }

            return element.Value;
        }

        private void SetValue(string value, Func<IConnector, bool> selectConnector, long paramId, string subElementName = null, bool isIgnoreNull = false)
        {
            // The first lookup reads without modification so an unchanged value does not check the
            // device out for editing.
            var element = GetDataElement(selectConnector, paramId, subElementName);
            if (element != null)
            {
                if (element.Value != value)
                {
                    // Looks up the element again in modify mode; the element from the read lookup
                    // may belong to the read copy that GetDeviceToModify replaces.
                    var elToEdit = GetDataElement(selectConnector, paramId, subElementName, isToModify: true);
                    elToEdit.Value = value;
                }
            }
            else if (!isIgnoreNull)
            {
                throw new ArgumentException("The DataElement doesn't exist and 'isIgnoreNull' is not enabled.", "isIgnoreNull");
            }
        }

        /// <summary>
        /// Wraps the connector id in a selector; the id is how child devices and connectors are
        /// linked.
        /// </summary>
        private class SelectConnectorById
        {
            private readonly int _connectorId;

            public SelectConnectorById(int connectorId)
            {
                _connectorId = connectorId;
            }

            public bool Select(IConnector connector)
            {
                return connector.ConnectorId == _connectorId;
            }
        }
    }
}
