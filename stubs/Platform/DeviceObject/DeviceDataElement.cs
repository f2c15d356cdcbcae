// Stand-in for the platform's device object: a data element of a device parameter, a value of a
// standard type or a structure or array whose components are its sub-elements (built from the
// types of the device description). Archived with its parameter.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.DeviceObject
{
    [TypeGuid("{7c1a2f3e-5d44-4a8e-9b1f-2e6c0d9a4b10}")]
    [StorageVersion("3.3.0.0")]
    public class DeviceDataElement : GenericObject2, IDataElement8
    {
        [DefaultSerialization("Identifier")]
        public string _stIdentifier = string.Empty;
        [DefaultSerialization("VisibleName")]
        public string _stVisibleName = string.Empty;
        [DefaultSerialization("Description")]
        public string _stDescription = string.Empty;
        [DefaultSerialization("Unit")]
        public string _stUnit = string.Empty;
        [DefaultSerialization("Type")]
        public string _stType = string.Empty;
        [DefaultSerialization("Value")]
        public string _stValue = string.Empty;
        [DefaultSerialization("DefaultValue")]
        public string _stDefaultValue = string.Empty;
        [DefaultSerialization("OnlineAccess")]
        public int _nOnlineAccess = (int)AccessRight.ReadWrite;
        [DefaultSerialization("OfflineAccess")]
        public int _nOfflineAccess = (int)AccessRight.ReadWrite;
        [DefaultSerialization("SubElements")]
        public List<DeviceDataElement> _liSubElements = new List<DeviceDataElement>();
        [DefaultSerialization("UserComment")]
        public string _stUserComment = string.Empty;
        [DefaultSerialization("CustomItems")]
        public List<string> _liCustomItems = new List<string>();
        [DefaultSerialization("IoMapping")]
        public DeviceIoMapping _ioMapping = new DeviceIoMapping();

        public DeviceDataElement()
        {
        }

        /// <summary>
        /// An element of the type; a structure or array type gets one sub-element per component
        /// from the type table.
        /// </summary>
        public DeviceDataElement(string stIdentifier, string stType, DeviceTypeTable types)
        {
            _stIdentifier = stIdentifier ?? string.Empty;
            _stVisibleName = _stIdentifier;
            _stType = stType ?? string.Empty;
            if (types != null)
            {
                foreach (DeviceTypeTable.Component component in types.GetComponents(_stType))
                {
                    var sub = new DeviceDataElement(component.Identifier, component.Type, types);
                    if (!string.IsNullOrEmpty(component.VisibleName))
                        sub._stVisibleName = component.VisibleName;
                    sub._stDescription = component.Description ?? string.Empty;
                    if (component.Default != null)
                        sub.SetDefaultValue(component.Default);
                    _liSubElements.Add(sub);
                }
            }
        }

        public virtual string Value
        {
            get { return _stValue; }
            set { _stValue = value ?? string.Empty; }
        }

        public IInfo Info
        {
            get { return new DeviceTypeInfo(_stType, HasSubElements); }
        }

        public IDataElementCollection SubElements
        {
            get { return new DeviceDataElementCollection(_liSubElements); }
        }

        public string Name
        {
            get { return _stVisibleName; }
        }

        /// <summary>
        /// The elementary type's name as the language knows it ("UINT" for "std:UINT").
        /// </summary>
        public string BaseType
        {
            get { return _stType != null && _stType.StartsWith("std:") ? _stType.Substring(4) : _stType; }
        }

        public string MaxValue
        {
            get { return string.Empty; }
        }

        public string MinValue
        {
            get { return string.Empty; }
        }

        public bool IsEnumeration
        {
            get { return false; }
        }

        public bool IsRangeType
        {
            get { return false; }
        }

        public string DefaultValue
        {
            get { return _stDefaultValue; }
        }

        public string Unit
        {
            get { return _stUnit; }
        }

        public string Description
        {
            get { return _stDescription; }
        }

        public string VisibleName
        {
            get { return _stVisibleName; }
        }

        public IIoMapping IoMapping
        {
            get
            {
                if (_ioMapping == null)
                    _ioMapping = new DeviceIoMapping();
                return _ioMapping;
            }
        }

        public bool HasSubElements
        {
            get { return _liSubElements.Count > 0; }
        }

        public string Identifier
        {
            get { return _stIdentifier; }
        }

        public string UserComment
        {
            get { return _stUserComment; }
            set { _stUserComment = value ?? string.Empty; }
        }

        public IEnumerationValue EnumerationValue { get; set; }

        public ICustomItemList CustomItems
        {
            get { return new DeviceCustomItemList(_liCustomItems); }
        }

        public string GetTypeString()
        {
            return _stType;
        }

        /// <summary>
        /// The bits of a standard type, or the sum of the sub-elements' bits.
        /// </summary>
        public long GetBitSize()
        {
            if (HasSubElements)
                return _liSubElements.Sum(sub => sub.GetBitSize());
            return DeviceTypeTable.GetStandardBitSize(_stType);
        }

        public AccessRight GetAccessRight(bool bOnline)
        {
            return (AccessRight)(bOnline ? _nOnlineAccess : _nOfflineAccess);
        }

        public void SetAccessRight(bool bOnline, AccessRight right)
        {
            if (bOnline)
                _nOnlineAccess = (int)right;
            else
                _nOfflineAccess = (int)right;
        }

        public IDataElement this[string component]
        {
            get { return _liSubElements.FirstOrDefault(sub => sub._stIdentifier == component); }
        }

        public long LanguageModelPositionId
        {
            get { return -1; }
        }

        public bool HasBaseType
        {
            get { return !HasSubElements; }
        }

        public bool CanWatch
        {
            get { return false; }
        }

        public long EditorPositionId
        {
            get { return LanguageModelPositionId; }
        }

        public IOnlineVarRef CreateWatch()
        {
            return null;
        }

        public long GetBitOffset()
        {
            return 0L;
        }

        public void SetDescription(IStringRef strRef)
        {
            _stDescription = DeviceStringRef.TextOf(strRef);
        }

        public void SetName(IStringRef stringRefName)
        {
            _stVisibleName = DeviceStringRef.TextOf(stringRefName);
        }

        public void SetName(object name)
        {
            _stVisibleName = name is IStringRef ? DeviceStringRef.TextOf((IStringRef)name) : Convert.ToString(name);
        }

        public void SetDescription(object description)
        {
            _stDescription = description is IStringRef ? DeviceStringRef.TextOf((IStringRef)description) : Convert.ToString(description);
        }

        /// <summary>
        /// The default; a value still equal to the old default follows it.
        /// </summary>
        public void SetDefaultValue(string stDefaultValue)
        {
            if (string.IsNullOrEmpty(_stValue) || _stValue == _stDefaultValue)
                _stValue = stDefaultValue ?? string.Empty;
            _stDefaultValue = stDefaultValue ?? string.Empty;
        }

        public override string ToString()
        {
            return _stIdentifier + "=" + _stValue;
        }
    }
}
